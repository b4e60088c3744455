/*
 * Parses a delta stream made of a header followed by one-byte opcodes. The header holds magic
 * bytes, a version byte, a length-prefixed hash name that is turned into a HashProvider, a
 * length-prefixed expected hash, and an end-of-metadata marker. The header readers store their
 * results in _hashAlgorithm and _expectedHash and set _headerRead, so getters can call a header
 * reader first and be used in any order. The command readers walk the stream to its end, reporting
 * progress after each opcode. They hand copy commands (offset, length) to onCopy and literal bytes
 * to onData in capped chunks.
 */
using System;
using System.IO;

internal sealed partial class DeltaCommandReader : DeltaReaderBase
{
	/// <summary>
	/// Seeks to offset 0, so the header is read from the stream start wherever the reader currently
	/// is. Each check throws before _headerRead is set, so a failed call leaves the flag false and
	/// a later call parses again.
	/// </summary>
	private void ReadHeaderWithoutSizeCheck()
	{
		if (this._headerRead)
		{
			return;
		}
		this._reader.BaseStream.Seek(0L, SeekOrigin.Begin);
		if (!ByteArrayComparer.AreEqual(this._reader.ReadBytes(BinaryFormat.DeltaHeader.Length), BinaryFormat.DeltaHeader))
		{
			throw new CorruptFileFormatException("==============================================================\n");
		}
		// The version byte must equal BinaryFormat.Version exactly, with no range of accepted
		// versions.
		if (this._reader.ReadByte() != BinaryFormat.Version)
		{
			throw new CorruptFileFormatException("Hash");
		}
		// This is a length-prefixed BinaryReader string, mapped to a hash algorithm before the
		// payload is read.
		string hashName = this._reader.ReadString();
		this._hashAlgorithm = UpdatingOperationParser.Instance.Parse(hashName);
		// The Int32 gives how many bytes follow as the expected hash; the end marker is checked
		// only after them, so a wrong length shows up as a marker mismatch.
		int payloadLength = this._reader.ReadInt32();
		this._expectedHash = this._reader.ReadBytes(payloadLength);
		byte[] checksum = this._reader.ReadBytes(BinaryFormat.EndOfMetadata.Length);
		if (!ByteArrayComparer.AreEqual(BinaryFormat.EndOfMetadata, checksum))
		{
			throw new CorruptFileFormatException(".patch");
		}
		this._headerRead = true;
	}

	/// <summary>
	/// Calls ReadHeader before returning, so a caller never sees the field before a header read has
	/// been attempted.
	/// </summary>
	public byte[] GetExpectedHash()
	{
		this.ReadHeader();
		return this._expectedHash;
	}

	/// <summary>
	/// Handles opcode 71 as a copy and 134 as a literal. Any other byte is consumed with nothing
	/// after it read, and the loop goes on to the next byte.
	/// </summary>
	public void ReadCommands71And134(Action<byte[]> onData, Action<long, long> onCopy)
	{
		// The length is taken before the header is read, and the loop stops only when the position
		// equals it exactly.
		long endPosition = this._reader.BaseStream.Length;
		this.ReadHeader();
		while (this._reader.BaseStream.Position != endPosition)
		{
			byte opcode = this._reader.ReadByte();
			this._progressReporter.ReportProgress("Attributes", this._reader.BaseStream.Position, endPosition);
			if (opcode == 71)
			{
				long sourceOffset = this._reader.ReadInt64();
				long copyLength = this._reader.ReadInt64();
				onCopy(sourceOffset, copyLength);
			}
			else if (opcode == 134)
			{
				long literalLength = this._reader.ReadInt64();
				long readCount = 0L;
				while (readCount < literalLength)
				{
					// The Math.Min result is at most 149, so the int cast cannot overflow. For
					// example, a literal of 300 bytes is passed on as 149, 149 and 2.
					byte[] chunk = this._reader.ReadBytes((int)Math.Min(literalLength - readCount, 149L));
					// Adds the count actually returned rather than the requested size.
					readCount += chunk.Length;
					onData(chunk);
				}
			}
		}
	}

	public HashProvider GetHashAlgorithm()
	{
		this.ReadHeader();
		return this._hashAlgorithm;
	}

	/// <summary>
	/// Returns the same cached provider as GetHashAlgorithm.
	/// </summary>
	public HashProvider GetHashProvider()
	{
		this.ReadHeader();
		return this._hashAlgorithm;
	}

	/// <summary>
	/// Unlike ReadHeaderWithoutSizeCheck, this moves one byte forward from the current position
	/// instead of to offset 0, so the header must start one byte past the current position.
	/// </summary>
	private void ReadHeaderSkippingOneByteWithoutSizeCheck()
	{
		if (this._headerRead)
		{
			return;
		}
		this._reader.BaseStream.Seek(1L, SeekOrigin.Current);
		if (!ByteArrayComparer.AreEqual(this._reader.ReadBytes(BinaryFormat.DeltaHeader.Length), BinaryFormat.DeltaHeader))
		{
			throw new CorruptFileFormatException("");
		}
		if (this._reader.ReadByte() != BinaryFormat.Version)
		{
			throw new CorruptFileFormatException("Attributes");
		}
		string hashName = this._reader.ReadString();
		this._hashAlgorithm = UpdatingOperationParser.Instance.Parse(hashName);
		int payloadLength = this._reader.ReadInt32();
		this._expectedHash = this._reader.ReadBytes(payloadLength);
		byte[] checksum = this._reader.ReadBytes(BinaryFormat.EndOfMetadata.Length);
		if (!ByteArrayComparer.AreEqual(BinaryFormat.EndOfMetadata, checksum))
		{
			throw new CorruptFileFormatException("WRN");
		}
		this._headerRead = true;
	}

	/// <summary>
	/// Uses the one-byte-skipping header reader, not ReadHeader, so the expected hash comes from
	/// that layout.
	/// </summary>
	public byte[] GetExpectedHashSkippingOneByte()
	{
		this.ReadHeaderSkippingOneByteWithoutSizeCheck();
		return this._expectedHash;
	}

	/// <summary>
	/// Like the other hash getters here, this returns the cached _expectedHash after ReadHeader.
	/// </summary>
	public byte[] GetNewFileHash()
	{
		this.ReadHeader();
		return this._expectedHash;
	}

	public HashProvider GetHasher()
	{
		this.ReadHeader();
		return this._hashAlgorithm;
	}

	public HashProvider GetHashFunction()
	{
		this.ReadHeader();
		return this._hashAlgorithm;
	}

	public byte[] GetTargetHash()
	{
		this.ReadHeader();
		return this._expectedHash;
	}

	/// <summary>
	/// Same loop with opcode 84 as a copy, 58 as a literal, and literal chunks capped at 178 bytes.
	/// </summary>
	public void ReadCommands84And58(Action<byte[]> onData, Action<long, long> onCopy)
	{
		long endPosition = this._reader.BaseStream.Length;
		this.ReadHeader();
		while (this._reader.BaseStream.Position != endPosition)
		{
			byte opcode = this._reader.ReadByte();
			this._progressReporter.ReportProgress("From", this._reader.BaseStream.Position, endPosition);
			if (opcode == 84)
			{
				long sourceOffset = this._reader.ReadInt64();
				long copyLength = this._reader.ReadInt64();
				onCopy(sourceOffset, copyLength);
			}
			else if (opcode == 58)
			{
				long literalLength = this._reader.ReadInt64();
				long readCount = 0L;
				while (readCount < literalLength)
				{
					byte[] chunk = this._reader.ReadBytes((int)Math.Min(literalLength - readCount, 178L));
					readCount += chunk.Length;
					onData(chunk);
				}
			}
		}
	}

	/// <summary>
	/// Opcodes come from BinaryFormat.CopyCommand and BinaryFormat.DataCommand. Literal chunks are
	/// capped at 4194304 bytes (4 MiB), so 10,000,000 literal bytes arrive as 4194304, 4194304 and
	/// 1611392.
	/// </summary>
	public void ReadCommands(Action<byte[]> onData, Action<long, long> onCopy)
	{
		long endPosition = this._reader.BaseStream.Length;
		this.ReadHeader();
		while (this._reader.BaseStream.Position != endPosition)
		{
			byte opcode = this._reader.ReadByte();
			this._progressReporter.ReportProgress("Applying delta", this._reader.BaseStream.Position, endPosition);
			if (opcode == BinaryFormat.CopyCommand)
			{
				long sourceOffset = this._reader.ReadInt64();
				long copyLength = this._reader.ReadInt64();
				onCopy(sourceOffset, copyLength);
			}
			else if (opcode == BinaryFormat.DataCommand)
			{
				long literalLength = this._reader.ReadInt64();
				long readCount = 0L;
				while (readCount < literalLength)
				{
					byte[] chunk = this._reader.ReadBytes((int)Math.Min(literalLength - readCount, 4194304L));
					readCount += chunk.Length;
					onData(chunk);
				}
			}
		}
	}

	public byte[] GetResultHash()
	{
		this.ReadHeader();
		return this._expectedHash;
	}

	public byte[] GetOutputHash()
	{
		this.ReadHeader();
		return this._expectedHash;
	}

	/// <summary>
	/// Seeking 0 from Current leaves the position unchanged, so this header is read wherever the
	/// stream already is. The version byte must be 0 rather than BinaryFormat.Version.
	/// </summary>
	private void ReadVersionZeroHeader()
	{
		if (this._headerRead)
		{
			return;
		}
		this._reader.BaseStream.Seek(0L, SeekOrigin.Current);
		if (!ByteArrayComparer.AreEqual(this._reader.ReadBytes(BinaryFormat.DeltaHeader.Length), BinaryFormat.DeltaHeader))
		{
			throw new CorruptFileFormatException("\nRemote URL => ");
		}
		if (this._reader.ReadByte() != 0)
		{
			throw new CorruptFileFormatException("Microsoft Loopback Adapter");
		}
		string hashName = this._reader.ReadString();
		this._hashAlgorithm = UpdatingOperationParser.Instance.Parse(hashName);
		int payloadLength = this._reader.ReadInt32();
		this._expectedHash = this._reader.ReadBytes(payloadLength);
		byte[] checksum = this._reader.ReadBytes(BinaryFormat.EndOfMetadata.Length);
		if (!ByteArrayComparer.AreEqual(BinaryFormat.EndOfMetadata, checksum))
		{
			throw new CorruptFileFormatException("GetUpdaterDefinition");
		}
		this._headerRead = true;
	}

	public void ReadCommands49And136(Action<byte[]> onData, Action<long, long> onCopy)
	{
		long endPosition = this._reader.BaseStream.Length;
		// The header is read through the one-byte-skipping reader, so the commands start after
		// that layout.
		this.ReadHeaderSkippingOneByteWithoutSizeCheck();
		while (this._reader.BaseStream.Position != endPosition)
		{
			byte opcode = this._reader.ReadByte();
			this._progressReporter.ReportProgress("/", this._reader.BaseStream.Position, endPosition);
			// Opcode 49 is a copy and 136 a literal.
			if (opcode == 49)
			{
				long sourceOffset = this._reader.ReadInt64();
				long copyLength = this._reader.ReadInt64();
				onCopy(sourceOffset, copyLength);
			}
			else if (opcode == 136)
			{
				long literalLength = this._reader.ReadInt64();
				long readCount = 0L;
				while (readCount < literalLength)
				{
					// Pieces are capped at 37 bytes. For example, length 80 gives pieces of 37, 37
					// and 6.
					byte[] chunk = this._reader.ReadBytes((int)Math.Min(literalLength - readCount, 37L));
					readCount += chunk.Length;
					onData(chunk);
				}
			}
		}
	}

	/// <summary>
	/// Reads through ReadVersionZeroHeader, so this provider comes from a version-0 header.
	/// </summary>
	public HashProvider GetVersionZeroHashAlgorithm()
	{
		this.ReadVersionZeroHeader();
		return this._hashAlgorithm;
	}

	public HashProvider GetDigestAlgorithm()
	{
		this.ReadHeader();
		return this._hashAlgorithm;
	}

	/// <summary>
	/// Opcode 92 is a copy and 31 a literal. Chunks are capped at 24 bytes, so a 50-byte literal
	/// arrives as 24, 24 and 2.
	/// </summary>
	public void ReadCommands92And31(Action<byte[]> onData, Action<long, long> onCopy)
	{
		long endPosition = this._reader.BaseStream.Length;
		this.ReadHeader();
		while (this._reader.BaseStream.Position != endPosition)
		{
			byte opcode = this._reader.ReadByte();
			this._progressReporter.ReportProgress("Hash", this._reader.BaseStream.Position, endPosition);
			if (opcode == 92)
			{
				long sourceOffset = this._reader.ReadInt64();
				long copyLength = this._reader.ReadInt64();
				onCopy(sourceOffset, copyLength);
			}
			else if (opcode == 31)
			{
				long literalLength = this._reader.ReadInt64();
				long readCount = 0L;
				while (readCount < literalLength)
				{
					byte[] chunk = this._reader.ReadBytes((int)Math.Min(literalLength - readCount, 24L));
					readCount += chunk.Length;
					onData(chunk);
				}
			}
		}
	}

	public byte[] GetCarriedHash()
	{
		this.ReadHeader();
		return this._expectedHash;
	}

	public byte[] GetHeaderHash()
	{
		this.ReadHeader();
		return this._expectedHash;
	}
}
