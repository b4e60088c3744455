using System.Collections.Generic;
using System.IO;

public class FileStreamStore
    {
        private StorageContext ds;
        private Dictionary<FileEntry, Stream> dt;
        private byte[] du;

        public FileStreamStore(StorageContext context, byte[] buffer)
        {
            Context = context;
            Buffer = buffer;
            Streams = new Dictionary<FileEntry, Stream>();
        }

        public StorageContext Context
        {
            get { return ds; }
            private set { ds = value; }
        }

        public byte[] Buffer
        {
            get { return du; }
            private set { du = value; }
        }

        public Dictionary<FileEntry, Stream> Streams
        {
            get { return dt; }
            private set { dt = value; }
        }

        public StorageContext GetContext()
        {
            return ds;
        }

        public StorageContext GetStorageContext()
        {
            return ds;
        }

        public byte[] GetBuffer()
        {
            return du;
        }

        public byte[] GetBufferBytes()
        {
            return du;
        }

        public byte[] GetRawBuffer()
        {
            return du;
        }

        public byte[] GetBufferData()
        {
            return du;
        }

        public Dictionary<FileEntry, Stream> GetStreams()
        {
            return dt;
        }

        public Dictionary<FileEntry, Stream> GetOpenStreams()
        {
            return dt;
        }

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

        public Stream GetRelativeStream(ByteRange request, FileSystemBase fileSystem)
        {
            EnsureRelativeStream(request, fileSystem);
            return GetOpenStreams()[request.File];
        }

        public Stream GetRelativeStreamFromStore(ByteRange request, FileSystemBase fileSystem)
        {
            EnsureRelativeStream(request, fileSystem);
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
            if (Streams.ContainsKey(request.File))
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

        private void EnsureRelativeStream(ByteRange request, FileSystemBase fileSystem)
        {
            if (GetStreams().ContainsKey(request.File))
            {
                return;
            }
            var path = FilePath.FromString(request.File.Name);
            fileSystem.CreateDirectory(fileSystem.GetParentDirectory(path));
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
            var stream = fileSystem.OpenFile(path, FileMode.Open, FileAccess.Read, FileShare.Write);
            if (stream.CanWrite && stream.Length != request.File.Info.Size)
            {
                stream.SetLength(request.File.Info.Size);
            }
            GetStreams().Add(request.File, stream);
        }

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
