using System;
using System.IO;

namespace CalviTor.Patch.Launcher.Core
{
    internal sealed partial class UpdatingContext : DeltaReaderBase
    {
        public UpdatingContext(System.IO.Stream delta, IProgressReporter progress) : base(delta, progress)
        {
        }

        /// <summary>
        /// Reading this property triggers a header read first, so the returned hash algorithm
        /// reflects the stream header rather than a stale default.
        /// </summary>
        public HashProvider Version
        {
            get
            {
                ReadHeaderFromCurrentPosition();
                return _hashAlgorithm;
            }
        }

        /// <summary>
        /// Same pattern as Version: a header read runs before the cached hash algorithm is returned.
        /// </summary>
        public HashProvider HashAlgorithm
        {
            get
            {
                ReadHeaderFromCurrentPosition();
                return _hashAlgorithm;
            }
        }

        /// <summary>
        /// Reads the header starting at wherever the stream currently is, so the result depends on
        /// the reader's position at the time of access.
        /// </summary>
        public HashProvider DeltaHashAlgorithm
        {
            get
            {
                ReadHeaderFromCurrentPosition();
                return _hashAlgorithm;
            }
        }

        /// <summary>
        /// Triggers a header read before returning the same cached hash algorithm as the other
        /// hash algorithm properties.
        /// </summary>
        public HashProvider NewFileHashAlgorithm
        {
            get
            {
                ReadHeaderFromCurrentPosition();
                return _hashAlgorithm;
            }
        }

        /// <summary>
        /// This property and ContentHash run the same header step and return the same array, so
        /// callers should not expect two separate buffers.
        /// </summary>
        public byte[] HashCheckBuffer
        {
            get
            {
                ReadHeaderFromCurrentPosition();
                return _expectedHash;
            }
        }

        public byte[] ContentHash
        {
            get
            {
                ReadHeaderFromCurrentPosition();
                return _expectedHash;
            }
        }

        /// <summary>
        /// Returns the hash bytes that the header reader stores from the length-prefixed field
        /// after the hash algorithm's name.
        /// </summary>
        public byte[] TargetHash
        {
            get
            {
                ReadHeaderFromCurrentPosition();
                return _expectedHash;
            }
        }

        /// <summary>
        /// Walks the command stream from after the header to the end of the stream, one type byte
        /// per command. The loop stops only when Position equals the stream length exactly.
        /// </summary>
        public void ReadCommands19And21(Action<byte[]> onData, Action<long, long> onCopy)
        {
            var length = _reader.BaseStream.Length;
            // The header must be consumed before the loop, so the first ReadByte lands on a
            // command type and not on signature bytes.
            ReadHeaderFromCurrentPosition();

            while (_reader.BaseStream.Position != length)
            {
                var type = _reader.ReadByte();

                // Progress is logged after the type byte has been read, so the reported position
                // is one past the start of the command.
                _progressReporter.ReportProgress("UpdateRestartNeeded", _reader.BaseStream.Position, length);

                // A copy command carries two Int64 values, the offset and then the length. They
                // must be read in that order to keep the stream aligned.
                if (type == 19)
                {
                    var copyStart  = _reader.ReadInt64();
                    var copyLength = _reader.ReadInt64();

                    onCopy.Invoke(copyStart, copyLength);
                }
                else if (type == 21)
                {
                    // Content length is an Int64 prefix. The bytes that follow are consumed here,
                    // so the next loop pass starts on the next type byte.
                    var total = _reader.ReadInt64();

                    var progress = 0L;
                    while (progress < total)
                    {
                        var buffer = _reader.ReadBytes((int) Math.Min(total - progress, 134L)); // We read data in small chunks, not the whole file
                        progress += buffer.Length;

                        onData.Invoke(buffer);
                    }
                }
            }
        }

        /// <summary>
        /// Same layout as ReadCommands19And21, with different command codes.
        /// </summary>
        public void ReadCommands43And51(Action<byte[]> onData, Action<long, long> onCopy)
        {
            var length = _reader.BaseStream.Length;
            ReadHeaderFromCurrentPosition();

            while (_reader.BaseStream.Position != length)
            {
                var type = _reader.ReadByte();

                _progressReporter.ReportProgress("=", _reader.BaseStream.Position, length);

                if (type == 43)
                {
                    var copyStart  = _reader.ReadInt64();
                    var copyLength = _reader.ReadInt64();

                    onCopy.Invoke(copyStart, copyLength);
                }
                else if (type == 51)
                {
                    var total = _reader.ReadInt64();

                    var progress = 0L;
                    while (progress < total)
                    {
                        var buffer = _reader.ReadBytes((int) Math.Min(total - progress, 83L));
                        progress += buffer.Length;

                        onData.Invoke(buffer);
                    }
                }
            }
        }

        /// <summary>
        /// Uses ReadHeaderSkippingOneByte, which skips one byte from the current position before
        /// checking the signature.
        /// </summary>
        public void ReadCommands8And129(Action<byte[]> onData, Action<long, long> onCopy)
        {
            var length = _reader.BaseStream.Length;
            ReadHeaderSkippingOneByte();

            while (_reader.BaseStream.Position != length)
            {
                var type = _reader.ReadByte();

                _progressReporter.ReportProgress(".patch", _reader.BaseStream.Position, length);

                // Same offset-then-length layout as the other variants. The handler receives the
                // values exactly as they were read.
                if (type == 8)
                {
                    var copyStart  = _reader.ReadInt64();
                    var copyLength = _reader.ReadInt64();

                    onCopy.Invoke(copyStart, copyLength);
                }
                else if (type == 129)
                {
                    var total = _reader.ReadInt64();

                    var progress = 0L;
                    while (progress < total)
                    {
                        var buffer = _reader.ReadBytes((int) Math.Min(total - progress, 83L));
                        progress += buffer.Length;

                        onData.Invoke(buffer);
                    }
                }
            }
        }

        /// <summary>
        /// Content is delivered in pieces of at most 51 bytes. For example, total 120 gives pieces
        /// of 51, 51 and 18.
        /// </summary>
        public void ReadCommands106And95(Action<byte[]> onData, Action<long, long> onCopy)
        {
            var length = _reader.BaseStream.Length;
            ReadHeaderFromCurrentPosition();

            while (_reader.BaseStream.Position != length)
            {
                var type = _reader.ReadByte();

                _progressReporter.ReportProgress("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs", _reader.BaseStream.Position, length);

                if (type == 106)
                {
                    var copyStart  = _reader.ReadInt64();
                    var copyLength = _reader.ReadInt64();

                    onCopy.Invoke(copyStart, copyLength);
                }
                else if (type == 95)
                {
                    var total = _reader.ReadInt64();

                    var progress = 0L;
                    // ReadBytes can return fewer bytes than requested, so progress advances by the
                    // actual buffer length and not by the requested size.
                    while (progress < total)
                    {
                        var buffer = _reader.ReadBytes((int) Math.Min(total - progress, 51L));
                        progress += buffer.Length;

                        onData.Invoke(buffer);
                    }
                }
            }
        }

        /// <summary>
        /// Content is delivered in pieces of at most 128 bytes. For example, total 300 gives pieces
        /// of 128, 128 and 44.
        /// </summary>
        public void ReadCommands27And119(Action<byte[]> onData, Action<long, long> onCopy)
        {
            var length = _reader.BaseStream.Length;
            ReadHeaderFromCurrentPosition();

            while (_reader.BaseStream.Position != length)
            {
                var type = _reader.ReadByte();

                _progressReporter.ReportProgress("\n", _reader.BaseStream.Position, length);

                if (type == 27)
                {
                    var copyStart  = _reader.ReadInt64();
                    var copyLength = _reader.ReadInt64();

                    onCopy.Invoke(copyStart, copyLength);
                }
                else if (type == 119)
                {
                    var total = _reader.ReadInt64();

                    var progress = 0L;
                    // If total is zero or negative, the loop body never runs and no bytes are
                    // consumed for the content.
                    while (progress < total)
                    {
                        var buffer = _reader.ReadBytes((int) Math.Min(total - progress, 128L));
                        progress += buffer.Length;

                        onData.Invoke(buffer);
                    }
                }
            }
        }

        /// <summary>
        /// Same command layout, with codes specific to this variant.
        /// </summary>
        public void ReadCommands31And95(Action<byte[]> onData, Action<long, long> onCopy)
        {
            var length = _reader.BaseStream.Length;
            ReadHeaderFromCurrentPosition();

            while (_reader.BaseStream.Position != length)
            {
                var type = _reader.ReadByte();

                _progressReporter.ReportProgress("ExecutableToRun", _reader.BaseStream.Position, length);

                if (type == 31)
                {
                    var copyStart  = _reader.ReadInt64();
                    var copyLength = _reader.ReadInt64();

                    onCopy.Invoke(copyStart, copyLength);
                }
                else if (type == 95)
                {
                    var total = _reader.ReadInt64();

                    var progress = 0L;
                    while (progress < total)
                    {
                        var buffer = _reader.ReadBytes((int) Math.Min(total - progress, 45L));
                        progress += buffer.Length;

                        onData.Invoke(buffer);
                    }
                }
            }
        }

        /// <summary>
        /// The header fields are read in a fixed order: signature, a format byte that must be 1,
        /// the hash algorithm's name, a length-prefixed hash, and then the end of metadata.
        /// Changing this order misaligns every field that follows.
        /// </summary>
        private void ReadHeaderSkippingOneByte()
        {
            // The flag makes repeated calls cheap and keeps the header from being consumed twice,
            // which would read command bytes as header data.
            if (_headerRead)
                return;

            _reader.BaseStream.Seek(1, SeekOrigin.Current);

            // The signature is read with the same length as the expected value, and reading it
            // advances the stream past it.
            if (!ByteArrayComparer.AreEqual(_reader.ReadBytes(BinaryFormat.DeltaHeader.Length), BinaryFormat.DeltaHeader))
            {
                throw new CorruptFileFormatException("Unchanged file: {0}");
            }

            // Any format byte other than 1 aborts before the hash algorithm or the hash is parsed.
            if (_reader.ReadByte() != BinaryFormat.Version)
            {
                throw new CorruptFileFormatException("UpdateCompleted");
            }

            // BinaryReader.ReadString expects a 7-bit-encoded length prefix followed by UTF-8
            // bytes.
            var hashName = _reader.ReadString();
            _hashAlgorithm = UpdatingOperationParser.Instance.Parse(hashName);

            // The hash length is taken from the stream, so the hash field's size is set by the
            // data rather than being fixed here.
            var hashLength = _reader.ReadInt32();
            _expectedHash = _reader.ReadBytes(hashLength);
            // The end of metadata has no length prefix. Its size comes from the length of the
            // expected marker.
            var endOfMetadata = _reader.ReadBytes(BinaryFormat.EndOfMetadata.Length);
            if (!ByteArrayComparer.AreEqual(BinaryFormat.EndOfMetadata, endOfMetadata))
            {
                throw new CorruptFileFormatException("===> [");
            }

            // Set only after every check has passed, so a thrown exception leaves the header
            // unmarked as read.
            _headerRead = true;
        }

        /// <summary>
        /// Same field order as ReadHeaderSkippingOneByte, but reading starts at the current position
        /// with no byte skipped.
        /// </summary>
        private void ReadHeaderFromCurrentPosition()
        {
            if (_headerRead)
                return;

            _reader.BaseStream.Seek(0, SeekOrigin.Current);

            if (!ByteArrayComparer.AreEqual(_reader.ReadBytes(BinaryFormat.DeltaHeader.Length), BinaryFormat.DeltaHeader))
            {
                throw new CorruptFileFormatException("Operation");
            }

            if (_reader.ReadByte() != BinaryFormat.Version)
            {
                throw new CorruptFileFormatException("chmod");
            }

            var hashName = _reader.ReadString();
            _hashAlgorithm = UpdatingOperationParser.Instance.Parse(hashName);

            var hashLength = _reader.ReadInt32();
            _expectedHash = _reader.ReadBytes(hashLength);
            var endOfMetadata = _reader.ReadBytes(BinaryFormat.EndOfMetadata.Length);
            if (!ByteArrayComparer.AreEqual(BinaryFormat.EndOfMetadata, endOfMetadata))
            {
                throw new CorruptFileFormatException("\\u");
            }

            _headerRead = true;
        }

        /// <summary>
        /// Seeks to offset 1 from the beginning, so this routine works no matter where the stream
        /// currently is.
        /// </summary>
        private void ReadHeaderAtOffset()
        {
            if (_headerRead)
                return;

            _reader.BaseStream.Seek(1, SeekOrigin.Begin);

            if (!ByteArrayComparer.AreEqual(_reader.ReadBytes(BinaryFormat.DeltaHeader.Length), BinaryFormat.DeltaHeader))
            {
                throw new CorruptFileFormatException("From");
            }

            if (_reader.ReadByte() != BinaryFormat.Version)
            {
                throw new CorruptFileFormatException("Updating process in progress...");
            }

            var hashName = _reader.ReadString();
            _hashAlgorithm = UpdatingOperationParser.Instance.Parse(hashName);

            var hashLength = _reader.ReadInt32();
            _expectedHash = _reader.ReadBytes(hashLength);
            var endOfMetadata = _reader.ReadBytes(BinaryFormat.EndOfMetadata.Length);
            if (!ByteArrayComparer.AreEqual(BinaryFormat.EndOfMetadata, endOfMetadata))
            {
                throw new CorruptFileFormatException("\"");
            }

            _headerRead = true;
        }
    }
}
