/*
 * Holds one file's name, size, last write time and attributes as a mutable record, with a
 * constructor that copies another entry.
 */
using System;
using System.IO;

namespace FileBrowser
{
	public class FileEntry
	{
		private string name;

		private long size;

		private DateTime lastWriteTime;

		private FileAttributes attributes;

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public long Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
			}
		}

		public DateTime LastWriteTime
		{
			get
			{
				return lastWriteTime;
			}
			set
			{
				lastWriteTime = value;
			}
		}

		public FileAttributes Attributes
		{
			get
			{
				return attributes;
			}
			set
			{
				attributes = value;
			}
		}

		public FileEntry()
		{
		}

		/// <summary>
		/// Copies all four values through the setters; other must not be null, since its properties
		/// are read unchecked.
		/// </summary>
		public FileEntry(FileEntry other)
		{
			Name = other.Name;
			Size = other.Size;
			LastWriteTime = other.LastWriteTime;
			Attributes = other.Attributes;
		}
	}
}
