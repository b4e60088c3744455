/*
 * Parses a delta package from a stream. The package has a header that names a hash algorithm and
 * carries an expected hash, followed by a series of copy and data records. Several private readers
 * parse the header and cache what they find in _hashAlgorithm and _expectedHash, and _headerRead
 * makes later calls return early. The public hash getters and the three command loops each call
 * ReadHeader first, so whichever of them runs first parses the header from offset zero. The loops
 * then pass records to the caller's onCopy and onData callbacks and report progress after each
 * command byte.
 */
using System;
using System.IO;

namespace CalviTor.Patch.Launcher
{
    internal sealed partial class UpdatingContext : UpdatingContextBase
    {
        public UpdatingContext(Stream delta, IProgressReporter progress) : base(delta, progress)
        {
        }

        /// <summary>
        /// Header layout as read here: magic bytes, one format byte, the hash algorithm's name as a
        /// length-prefixed string, an Int32 hash length, the hash bytes, then the end of
        /// metadata.
        /// </summary>
        private void ReadLegacyHeader()
        {
            // Once any header reader has set _headerRead, this returns without touching the
            // stream, so the cached hash values stay as they were first parsed.
            if (_headerRead)
            {
                return;
            }

            // Seeking zero bytes from the current origin leaves the position unchanged. This
            // reader therefore expects the magic bytes wherever the stream already stands, while
            // ReadHeader rewinds to the start.
            _reader.BaseStream.Seek(0, SeekOrigin.Current);

            if (!ByteArrayComparer.AreEqual(_reader.ReadBytes(BinaryFormat.DeltaHeader.Length), BinaryFormat.DeltaHeader))
            {
                throw new CorruptFileFormatException("Attributes");
            }

            // Here the format byte must be zero, whereas ReadHeader and ReadHeaderAtOffset compare
            // it with BinaryFormat.Version.
            if (_reader.ReadByte() != 0)
            {
                throw new CorruptFileFormatException("");
            }

            var hashName = _reader.ReadString();
            // Parse turns the length-prefixed name into a HashProvider. What happens with an
            // unknown name depends on Parse.
            _hashAlgorithm = UpdatingOperationParser.Instance.Parse(hashName);

            // The hash length is read separately because the hash bytes themselves carry no
            // terminator.
            var hashLength = _reader.ReadInt32();
            // The length read just before is checked against the bytes left in the stream before
            // any hash bytes are read.
            _expectedHash = ReadLengthBoundedBytes(hashLength);

            // The end of metadata is compared only after the hash bytes have been consumed, so a
            // wrong hash length shows up here as a mismatch.
            var endOfMetadata = _reader.ReadBytes(BinaryFormat.EndOfMetadata.Length);
            if (!ByteArrayComparer.AreEqual(BinaryFormat.EndOfMetadata, endOfMetadata))
            {
                throw new CorruptFileFormatException("Initialize");
            }

            // The flag is set only after every check passes, so a thrown exception leaves it false
            // and a later call tries to parse again.
            _headerRead = true;
        }

        /// <summary>
        /// Like each hash getter below, this parses the header on first use and returns the cached
        /// value afterwards. The getters differ only in name and in whether they return
        /// _hashAlgorithm or _expectedHash.
        /// </summary>
        public HashProvider GetHashAlgorithm()
        {
            ReadHeader();
            return _hashAlgorithm;
        }

        public HashProvider GetHashProvider()
        {
            ReadHeader();
            return _hashAlgorithm;
        }

        /// <summary>
        /// Runs the same checks in the same order as ReadLegacyHeader: it starts at the current
        /// stream position and requires a zero format byte. Only the exception messages differ.
        /// </summary>
        private void ReadDebugHeader()
        {
            if (_headerRead)
            {
                return;
            }

            _reader.BaseStream.Seek(0, SeekOrigin.Current);

            if (!ByteArrayComparer.AreEqual(_reader.ReadBytes(BinaryFormat.DeltaHeader.Length), BinaryFormat.DeltaHeader))
            {
                throw new CorruptFileFormatException("");
            }

            if (_reader.ReadByte() != 0)
            {
                throw new CorruptFileFormatException("DebugMode");
            }

            var hashName = _reader.ReadString();
            _hashAlgorithm = UpdatingOperationParser.Instance.Parse(hashName);

            var hashLength = _reader.ReadInt32();
            _expectedHash = ReadLengthBoundedBytes(hashLength);

            var endOfMetadata = _reader.ReadBytes(BinaryFormat.EndOfMetadata.Length);
            if (!ByteArrayComparer.AreEqual(BinaryFormat.EndOfMetadata, endOfMetadata))
            {
                throw new CorruptFileFormatException("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs");
            }

            _headerRead = true;
        }

        /// <summary>
        /// Reads records after the header until the stream position reaches the length. A kind byte
        /// that matches neither branch is skipped with no payload read, so the next byte is treated
        /// as the next kind.
        /// </summary>
        public void ReadCommands(Action<byte[]> onData, Action<long, long> onCopy)
        {
            // The length is captured once, and the loop compares the position with it using !=, so
            // the stream must not grow while it is being read.
            var length = _reader.BaseStream.Length;

            // If a getter has already parsed the header, this returns at once and the loop starts
            // at the current position. That position is just past the metadata unless something
            // else moved it.
            ReadHeader();

            while (_reader.BaseStream.Position != length)
            {
                var kind = _reader.ReadByte();
                // Progress is reported once per record, before its payload is read, using the
                // position after the kind byte and the length captured above.
                _progressReporter.ReportProgress("The server does not support chunked downloading. Consider using a different downloader.", _reader.BaseStream.Position, length);

                if (kind == BinaryFormat.CopyCommand)
                {
                    // A copy record carries two Int64 values, passed to onCopy in the
                    // order they were read.
                    var copyOffset = _reader.ReadInt64();
                    var copyLength = _reader.ReadInt64();

                    onCopy(copyOffset, copyLength);
                }
                else if (kind == BinaryFormat.DataCommand)
                {
                    // A data record is an Int64 length followed by that many bytes, which reach
                    // onData in pieces.
                    var dataLength = _reader.ReadInt64();

                    long readCount = 0;
                    while (readCount < dataLength)
                    {
                        // Each piece is at most 145 bytes, so the int cast cannot overflow. A
                        // 300-byte payload arrives as 145, 145 and 10, and a zero or negative
                        // length reads nothing.
                        var buffer = _reader.ReadBytes((int)Math.Min(dataLength - readCount, 145L));
                        // An empty result means the stream ended before the payload did. Throwing
                        // here stops the inner loop from spinning without progress.
                        if (buffer.Length == 0)
                        {
                            throw new EndOfStreamException();
                        }
                        readCount += buffer.Length;

                        onData(buffer);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cached hash array itself, so the caller and this object share the same
        /// array.
        /// </summary>
        public byte[] GetExpectedHash()
        {
            ReadHeader();
            return _expectedHash;
        }

        public byte[] GetNewFileHash()
        {
            ReadHeader();
            return _expectedHash;
        }

        public HashProvider GetHasher()
        {
            ReadHeader();
            return _hashAlgorithm;
        }

        public HashProvider GetHashFunction()
        {
            ReadHeader();
            return _hashAlgorithm;
        }

        public byte[] GetTargetHash()
        {
            ReadHeader();
            return _expectedHash;
        }

        public byte[] GetResultHash()
        {
            ReadHeader();
            return _expectedHash;
        }

        /// <summary>
        /// Unlike the other readers, this seeks to byte one from the start, so one leading byte is
        /// skipped before the magic bytes. The format byte must equal BinaryFormat.Version.
        /// </summary>
        private void ReadHeaderAtOffset()
        {
            if (_headerRead)
            {
                return;
            }

            _reader.BaseStream.Seek(1, SeekOrigin.Begin);

            if (!ByteArrayComparer.AreEqual(_reader.ReadBytes(BinaryFormat.DeltaHeader.Length), BinaryFormat.DeltaHeader))
            {
                throw new CorruptFileFormatException("Attributes");
            }

            if (_reader.ReadByte() != BinaryFormat.Version)
            {
                throw new CorruptFileFormatException("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\PatcherUpdater.cs");
            }

            var hashName = _reader.ReadString();
            _hashAlgorithm = UpdatingOperationParser.Instance.Parse(hashName);

            var hashLength = _reader.ReadInt32();
            _expectedHash = ReadLengthBoundedBytes(hashLength);

            var endOfMetadata = _reader.ReadBytes(BinaryFormat.EndOfMetadata.Length);
            if (!ByteArrayComparer.AreEqual(BinaryFormat.EndOfMetadata, endOfMetadata))
            {
                throw new CorruptFileFormatException("\nGetGamePath() => ");
            }

            _headerRead = true;
        }

        public void ReadCommands88And142(Action<byte[]> onData, Action<long, long> onCopy)
        {
            // The same record loop as ReadCommands, with its own command kinds and piece
            // size.
            var length = _reader.BaseStream.Length;

            ReadHeader();

            while (_reader.BaseStream.Position != length)
            {
                var kind = _reader.ReadByte();
                _progressReporter.ReportProgress("Attributes", _reader.BaseStream.Position, length);

                // Kind 88 is a copy record holding two Int64 values, and kind 142 is a data
                // record.
                if (kind == 88)
                {
                    var copyOffset = _reader.ReadInt64();
                    var copyLength = _reader.ReadInt64();

                    onCopy(copyOffset, copyLength);
                }
                else if (kind == 142)
                {
                    var dataLength = _reader.ReadInt64();

                    long readCount = 0;
                    while (readCount < dataLength)
                    {
                        // Pieces here are at most 70 bytes, so a 150-byte payload arrives as 70,
                        // 70 and 10.
                        var buffer = _reader.ReadBytes((int)Math.Min(dataLength - readCount, 70L));
                        if (buffer.Length == 0)
                        {
                            throw new EndOfStreamException();
                        }
                        readCount += buffer.Length;

                        onData(buffer);
                    }
                }
            }
        }

        public HashProvider GetDigestAlgorithm()
        {
            ReadHeader();
            return _hashAlgorithm;
        }

        public HashProvider GetHashMethod()
        {
            ReadHeader();
            return _hashAlgorithm;
        }

        /// <summary>
        /// This is the reader that the getters and command loops call. On its first successful run
        /// it checks the magic bytes, version byte, hash name, hash bytes and end of metadata, in
        /// that order.
        /// </summary>
        private void ReadHeader()
        {
            if (_headerRead)
            {
                return;
            }

            // Rewinding first means the header is found no matter where the stream stood when the
            // first getter or loop ran.
            _reader.BaseStream.Seek(0, SeekOrigin.Begin);

            if (!ByteArrayComparer.AreEqual(_reader.ReadBytes(BinaryFormat.DeltaHeader.Length), BinaryFormat.DeltaHeader))
            {
                throw new CorruptFileFormatException("Initialize");
            }

            if (_reader.ReadByte() != BinaryFormat.Version)
            {
                throw new CorruptFileFormatException("Operation");
            }

            var hashName = _reader.ReadString();
            _hashAlgorithm = UpdatingOperationParser.Instance.Parse(hashName);

            var hashLength = _reader.ReadInt32();
            _expectedHash = ReadLengthBoundedBytes(hashLength);

            var endOfMetadata = _reader.ReadBytes(BinaryFormat.EndOfMetadata.Length);
            if (!ByteArrayComparer.AreEqual(BinaryFormat.EndOfMetadata, endOfMetadata))
            {
                throw new CorruptFileFormatException("The read operation from the resource {0} has an unexpected size. Expected: {1} - Actual: {2}");
            }

            _headerRead = true;
        }

        public HashProvider GetHashKind()
        {
            ReadHeader();
            return _hashAlgorithm;
        }

        public void ReadCommands59And91(Action<byte[]> onData, Action<long, long> onCopy)
        {
            // The same record loop again, with the header consumed through ReadHeader.
            var length = _reader.BaseStream.Length;

            ReadHeader();

            while (_reader.BaseStream.Position != length)
            {
                var kind = _reader.ReadByte();
                _progressReporter.ReportProgress("Cannot retrieve local version: ", _reader.BaseStream.Position, length);

                // Kind 59 carries a copy offset and length, and kind 91 carries a data payload.
                if (kind == 59)
                {
                    var copyOffset = _reader.ReadInt64();
                    var copyLength = _reader.ReadInt64();

                    onCopy(copyOffset, copyLength);
                }
                else if (kind == 91)
                {
                    var dataLength = _reader.ReadInt64();

                    long readCount = 0;
                    while (readCount < dataLength)
                    {
                        // Pieces are at most 87 bytes, so a 200-byte payload arrives as 87, 87 and
                        // 26.
                        var buffer = _reader.ReadBytes((int)Math.Min(dataLength - readCount, 87L));
                        if (buffer.Length == 0)
                        {
                            throw new EndOfStreamException();
                        }
                        readCount += buffer.Length;

                        onData(buffer);
                    }
                }
            }
        }

        /// <summary>
        /// A property form of the expected-hash getters that parses the header on first access.
        /// </summary>
        public byte[] CarriedHash
        {
            get
            {
                ReadHeader();
                return _expectedHash;
            }
        }

        public byte[] GetOutputHash()
        {
            ReadHeader();
            return _expectedHash;
        }

        /// <summary>
        /// Reads the number of bytes a length prefix asks for, but never more than the stream still
        /// holds.
        /// </summary>
        private byte[] ReadLengthBoundedBytes(int length)
        {
            // For a 100-byte stream at position 40, remaining is 60: a length of 32 is read, while
            // 64 or -1 throws.
            var remaining = _reader.BaseStream.Length - _reader.BaseStream.Position;
            // A negative length or one beyond the remaining bytes raises CorruptFileFormatException
            // before ReadBytes runs, so a corrupt prefix cannot request more data than the package
            // holds.
            if (length < 0 || length > remaining)
            {
                throw new CorruptFileFormatException("Version");
            }

            // A length of zero passes the check and yields an empty array.
            return _reader.ReadBytes(length);
        }
    }
}
