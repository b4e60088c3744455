/*
 * Keeps one open stream per download file so that byte-range work reuses a handle instead of
 * reopening the file. Each Get method calls an Ensure helper, then looks the file up in the shared
 * dictionary. The helper opens the file, sizes it and stores it only if no entry exists yet, so
 * the access mode of a file's stream is fixed by whichever Get call reached it first. The Close,
 * Dispose and Release methods flush and dispose every stored stream, and they should be called
 * once the streams are no longer needed.
 */
using System.Collections.Generic;
using System.IO;

public class FileStreamStore
    {
        private StorageContext context;
        /// <summary>
        /// Keyed by the DownloadFile object, and each file holds at most one stream. Every accessor
        /// below returns this same live instance, so an Add through any of them is seen by all the
        /// others.
        /// </summary>
        private Dictionary<DownloadFile, Stream> streams;
        /// <summary>
        /// Stored as passed in, and the getters below return that same array reference.
        /// </summary>
        private byte[] buffer;

        public FileStreamStore(StorageContext context, byte[] buffer)
        {
            Context = context;
            Buffer = buffer;
            Streams = new Dictionary<DownloadFile, Stream>();
        }

        public StorageContext Context
        {
            get { return context; }
            private set { context = value; }
        }

        public byte[] Buffer
        {
            get { return buffer; }
            private set { buffer = value; }
        }

        public Dictionary<DownloadFile, Stream> Streams
        {
            get { return streams; }
            private set { streams = value; }
        }

        public StorageContext GetContext()
        {
            return context;
        }

        public StorageContext GetStorageContext()
        {
            return context;
        }

        public byte[] GetBuffer()
        {
            return buffer;
        }

        public byte[] GetBufferBytes()
        {
            return buffer;
        }

        public byte[] GetRawBuffer()
        {
            return buffer;
        }

        public byte[] GetBufferData()
        {
            return buffer;
        }

        public Dictionary<DownloadFile, Stream> GetStreams()
        {
            return streams;
        }

        public Dictionary<DownloadFile, Stream> GetOpenStreams()
        {
            return streams;
        }

        /// <summary>
        /// Each stream is flushed and then disposed. The entries stay in the dictionary afterwards,
        /// so a later Get for the same file finds the key and returns the disposed stream instead
        /// of opening a new one.
        /// </summary>
        public void CloseAll()
        {
            foreach (var entry in GetStreams())
            {
                var stream = entry.Value;
                stream.Flush();
                stream.Dispose();
            }
        }

        public void CloseStreams()
        {
            foreach (var entry in GetStreams())
            {
                var stream = entry.Value;
                stream.Flush();
                stream.Dispose();
            }
        }

        /// <summary>
        /// Works the same as CloseAll, except that it iterates the property rather than calling
        /// GetStreams.
        /// </summary>
        public void DisposeAll()
        {
            foreach (var entry in Streams)
            {
                var stream = entry.Value;
                stream.Flush();
                stream.Dispose();
            }
        }

        public void ReleaseAll()
        {
            foreach (var entry in GetOpenStreams())
            {
                var stream = entry.Value;
                stream.Flush();
                stream.Dispose();
            }
        }

        public void FlushAndCloseAll()
        {
            foreach (var entry in Streams)
            {
                var stream = entry.Value;
                stream.Flush();
                stream.Dispose();
            }
        }

        /// <summary>
        /// Result: the stream for request.File, which was opened just now or earlier by any Ensure
        /// helper, whatever mode that helper used.
        /// </summary>
        public Stream GetStream(ByteRange request, FileSystemBase fileSystem)
        {
            EnsureStream(request, fileSystem);
            return Streams[request.File];
        }

        public Stream GetStreamFromOpen(ByteRange request, FileSystemBase fileSystem)
        {
            EnsureStream(request, fileSystem);
            return GetOpenStreams()[request.File];
        }

        public Stream GetOpenStream(ByteRange request, FileSystemBase fileSystem)
        {
            EnsureStream(request, fileSystem);
            return GetOpenStreams()[request.File];
        }

        public Stream GetAppendStream(ByteRange request, FileSystemBase fileSystem)
        {
            EnsureAppendStream(request, fileSystem);
            return GetOpenStreams()[request.File];
        }

        public Stream GetAppendStreamFromStore(ByteRange request, FileSystemBase fileSystem)
        {
            EnsureAppendStream(request, fileSystem);
            return Streams[request.File];
        }

        public Stream GetReadStream(ByteRange request, FileSystemBase fileSystem)
        {
            EnsureReadStream(request, fileSystem);
            return GetOpenStreams()[request.File];
        }

        public Stream GetReadStreamFromStore(ByteRange request, FileSystemBase fileSystem)
        {
            EnsureReadStream(request, fileSystem);
            return GetStreams()[request.File];
        }

        public Stream GetCreatedStream(ByteRange request, FileSystemBase fileSystem)
        {
            EnsureCreatedStream(request, fileSystem);
            return GetStreams()[request.File];
        }

        private void EnsureStream(ByteRange request, FileSystemBase fileSystem)
        {
            // An existing entry returns early, whatever mode its stream was opened with.
            if (Streams.ContainsKey(request.File))
            {
                return;
            }
            var path = FilePath.FromString(request.File.Name);
            // The parent directory is created before the open, so a name with missing folders can
            // still be opened for write.
            fileSystem.CreateDirectory(fileSystem.GetParentDirectory(path));
            var stream = fileSystem.OpenFile(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            // Forces the on-disk length to the declared size. For example, a new empty file with a
            // declared size of 1000 is extended to 1000 bytes, and an existing 1500-byte file is
            // cut to 1000.
            if (stream.Length != request.File.Info.Size)
            {
                stream.SetLength(request.File.Info.Size);
            }
            // Add runs only after the open and resize have both succeeded, so if either throws, no
            // entry is stored.
            Streams.Add(request.File, stream);
        }

        private void EnsureAppendStream(ByteRange request, FileSystemBase fileSystem)
        {
            if (GetStreams().ContainsKey(request.File))
            {
                return;
            }
            var path = FilePath.FromString(request.File.Name);
            fileSystem.CreateDirectory(fileSystem.GetParentDirectory(path));
            // Opens in Append mode with write access only, and other handles may still read and
            // write the file.
            var stream = fileSystem.OpenFile(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            if (stream.Length != request.File.Info.Size)
            {
                stream.SetLength(request.File.Info.Size);
            }
            GetOpenStreams().Add(request.File, stream);
        }

        private void EnsureReadStream(ByteRange request, FileSystemBase fileSystem)
        {
            if (GetOpenStreams().ContainsKey(request.File))
            {
                return;
            }
            var path = FilePath.FromString(request.File.Name);
            fileSystem.CreateDirectory(fileSystem.GetParentDirectory(path));
            // Uses Open rather than OpenOrCreate, so no new file is made here. Other handles may
            // write to the file but may not read it.
            var stream = fileSystem.OpenFile(path, FileMode.Open, FileAccess.Read, FileShare.Write);
            // A read-only stream reports CanWrite as false, so the resize is skipped and the file
            // keeps its current length.
            if (stream.CanWrite && stream.Length != request.File.Info.Size)
            {
                stream.SetLength(request.File.Info.Size);
            }
            GetStreams().Add(request.File, stream);
        }

        /// <summary>
        /// Opens the file the same way EnsureStream does: OpenOrCreate, read and write access, then
        /// resized to the declared size.
        /// </summary>
        private void EnsureCreatedStream(ByteRange request, FileSystemBase fileSystem)
        {
            if (GetOpenStreams().ContainsKey(request.File))
            {
                return;
            }
            var path = FilePath.FromString(request.File.Name);
            fileSystem.CreateDirectory(fileSystem.GetParentDirectory(path));
            var stream = fileSystem.OpenFile(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            if (stream.Length != request.File.Info.Size)
            {
                stream.SetLength(request.File.Info.Size);
            }
            Streams.Add(request.File, stream);
        }
    }
