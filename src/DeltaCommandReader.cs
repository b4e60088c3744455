/*
 * Reads a binary delta stream in two stages: a header parser checks a fixed marker, a version
 * byte, a hash algorithm name, a length-prefixed expected hash and an end-of-metadata signature,
 * and stores the algorithm and hash. The ReadCommands walkers then read the records that follow,
 * passing copy ranges to onCopy and literal bytes to onData in bounded chunks. ReadHeader,
 * ReadHeaderAtOffset and ReadHeaderSkippingOneByte share the _headerRead flag, so the first to
 * succeed parses the header and later calls return without touching the stream. Each walker has
 * its own pair of record kind bytes and its own chunk size.
 */
#pragma warning disable
internal sealed partial class DeltaCommandReader : DeltaReaderBase
{
    /// <summary>
    /// Only hands the stream and reporter on; nothing is read until Content or a walker is used.
    /// </summary>
    public DeltaCommandReader(System.IO.Stream delta, IProgressReporter progress) : base(delta, progress)
    {
    }

    public byte[] Content
    {
        get
        {
            // The first get seeks to the start and parses; later gets find _headerRead set and
            // return the stored array without moving the stream, even in the middle of a walk.
            ReadHeader();
            return _expectedHash;
        }
    }

    /// <summary>
    /// Same lazy pattern as Content: the header is parsed before the hash algorithm is returned.
    /// </summary>
    public HashProvider VersionZeroHashAlgorithm
    {
        get
        {
            ReadVersionZeroHeader();
            return _hashAlgorithm;
        }
    }

    /// <summary>
    /// Walks the records that follow the header. Copy records go to onCopy as two Int64 values;
    /// data records are streamed to onData in bounded pieces. A record cut short at the end of the
    /// stream makes the BinaryReader throw EndOfStreamException.
    /// </summary>
    public void ReadCommands72And171(System.Action<byte[]> onData, System.Action<long, long> onCopy) 
    {
        // The length is taken before the header is parsed, and the loop stops only when the
        // position equals it exactly.
        var streamLength = _reader.BaseStream.Length;
        ReadVersionZeroHeader();
        
        // If the header ends exactly at the stream end, the loop never runs and neither callback
        // is called.
        while (_reader.BaseStream.Position != streamLength)
        {
            var kind = _reader.ReadByte();

            // The reported position is just past the kind byte, so a long data record produces one
            // progress report at its start, not one per chunk.
            _progressReporter.ReportProgress(
                "*",
                _reader.BaseStream.Position,
                streamLength);

            if (kind == 72)
            {
                // A copy record is the kind byte plus two little-endian Int64 values, 17 bytes in
                // all; nothing here checks the offset or length before onCopy gets them.
                var copyOffset = _reader.ReadInt64();
                var copyLength = _reader.ReadInt64();

                onCopy(copyOffset, copyLength);
            }
            else if (kind == 171)
            {
                // A length of zero or less skips the inner loop, so such a record produces no
                // onData call.
                var dataLength = _reader.ReadInt64();

                var readCount = 0L;

                while (readCount < dataLength)
                {
                    // Example: dataLength 200 gives reads of 81, 81 and 38 bytes; the limit never
                    // exceeds 81, so the cast to int cannot overflow.
                    var limit = System.Math.Min(dataLength - readCount, 81L);
                    var bytesRead = _reader.ReadBytes((int)limit);
                    // ReadBytes returns an empty array once the stream is exhausted; without this
                    // throw, readCount would stop growing and the loop would never end.
                    if (bytesRead.Length == 0)
                    {
                        throw new System.IO.EndOfStreamException();
                    }

                    // Adds the count actually read, so a short read is followed by another read
                    // for the remainder.
                    readCount += bytesRead.Length;
                    // ReadBytes returns a new array for each chunk, so onData may keep the
                    // reference.
                    onData(bytesRead);
                }
            }
        }
    }
    
    /// <summary>
    /// Same record walk as the other walkers, but it runs after ReadHeader, which seeks to
    /// the stream start.
    /// </summary>
    public void ReadCommands22And74(System.Action<byte[]> onData, System.Action<long, long> onCopy) 
    {
        var streamLength = _reader.BaseStream.Length;
        // If Content was read earlier, this call does nothing and the walk starts from wherever
        // the reader stands, not from a fresh seek.
        ReadHeader();
        
        while (_reader.BaseStream.Position != streamLength)
        {
            var kind = _reader.ReadByte();

            _progressReporter.ReportProgress(
                "+x \"",
                _reader.BaseStream.Position,
                streamLength);
                
            if (kind == 22)
            {
                var copyOffset = _reader.ReadInt64();
                var copyLength = _reader.ReadInt64();

                onCopy(copyOffset, copyLength);
            }
            else if (kind == 74)
            {
                var dataLength = _reader.ReadInt64();

                var readCount = 0L;

                while (readCount < dataLength)
                {
                    // Example: dataLength 500 gives reads of 199, 199 and 102 bytes.
                    var limit = System.Math.Min(dataLength - readCount, 199L);
                    var bytesRead = _reader.ReadBytes((int)limit);
                    if (bytesRead.Length == 0)
                    {
                        throw new System.IO.EndOfStreamException();
                    }

                    readCount += bytesRead.Length;
                    onData(bytesRead);
                }
            }
        }
    }
    
    public void ReadCommands31And192(System.Action<byte[]> onData, System.Action<long, long> onCopy) 
    {
        var streamLength = _reader.BaseStream.Length;
        // Uses the same start-of-stream header as the other ReadHeader walkers, so calling this
        // after one of them parses nothing again.
        ReadHeader();
        
        while (_reader.BaseStream.Position != streamLength)
        {
            var kind = _reader.ReadByte();

            _progressReporter.ReportProgress(
                "ArchiveName",
                _reader.BaseStream.Position,
                streamLength);
                
            if (kind == 31)
            {
                var copyOffset = _reader.ReadInt64();
                var copyLength = _reader.ReadInt64();

                onCopy(copyOffset, copyLength);
            }
            else if (kind == 192)
            {
                var dataLength = _reader.ReadInt64();

                var readCount = 0L;

                while (readCount < dataLength)
                {
                    // Example: dataLength 300 gives reads of 129, 129 and 42 bytes.
                    var limit = System.Math.Min(dataLength - readCount, 129L);
                    var bytesRead = _reader.ReadBytes((int)limit);
                    if (bytesRead.Length == 0)
                    {
                        throw new System.IO.EndOfStreamException();
                    }

                    readCount += bytesRead.Length;
                    onData(bytesRead);
                }
            }
        }
    }
    
    /// <summary>
    /// Parses the fixed header in this order: marker, version byte, hash algorithm name, Int32
    /// payload size, payload, then signature. Each step depends on the reader position left by the
    /// one before, so the order cannot change.
    /// </summary>
    private void ReadHeader()
    {
        // Returning here also skips the seek below, so a second header call cannot rewind a walk
        // in progress.
        if (_headerRead == true)
        {
            return;
        }

        // This absolute seek needs a seekable stream, and it makes the parse independent of where
        // earlier reads left the position.
        _reader.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);

        if (!ByteArrayComparer.AreEqual(_reader.ReadBytes(BinaryFormat.DeltaHeader.Length), BinaryFormat.DeltaHeader))
        {
            throw new CorruptFileFormatException("PatcherUpdaterSafeMode");
        }

        // The version byte must match BinaryFormat.Version exactly; it has no range and no
        // fallback.
        if (_reader.ReadByte() != BinaryFormat.Version)
        {
            throw new CorruptFileFormatException("0%");
        }

        // BinaryReader.ReadString reads a 7-bit-encoded length prefix and then that many bytes of
        // UTF-8 text.
        var hashName = _reader.ReadString();
        _hashAlgorithm = UpdatingOperationParser.Instance.Parse(hashName);
        
        // Rejects a negative size and any size larger than the bytes left. Example: length 100 and
        // position 40 leave 60, so a size of 70 throws before anything is allocated.
        var size = _reader.ReadInt32();
        if (size < 0 || size > _reader.BaseStream.Length - _reader.BaseStream.Position)
        {
            throw new System.IO.EndOfStreamException();
        }
        // The hash and algorithm fields are assigned before the signature check, so a failed check
        // leaves them changed while _headerRead stays false.
        _expectedHash = _reader.ReadBytes(size);
        var signature = _reader.ReadBytes(BinaryFormat.EndOfMetadata.Length);
        if (ByteArrayComparer.AreEqual(BinaryFormat.EndOfMetadata, signature) == false)
        {
            throw new CorruptFileFormatException("true");
        }

        // The flag is set only after every check passes, so a header that threw is parsed again
        // from the start on the next call.
        _headerRead = true;
    }
    
    private void ReadHeaderAtOffset()
    {
        if (_headerRead == true)
        {
            return;
        }

        // Seeks to absolute offset 1, so the marker is expected one byte into the stream and byte
        // 0 is never examined.
        _reader.BaseStream.Seek(1, System.IO.SeekOrigin.Begin);

        if (!ByteArrayComparer.AreEqual(_reader.ReadBytes(BinaryFormat.DeltaHeader.Length), BinaryFormat.DeltaHeader))
        {
            throw new CorruptFileFormatException("PatcherUpdaterSafeMode");
        }

        if (_reader.ReadByte() != BinaryFormat.Version)
        {
            throw new CorruptFileFormatException("RelativePath");
        }

        var hashName = _reader.ReadString();
        _hashAlgorithm = UpdatingOperationParser.Instance.Parse(hashName);
        
        var size = _reader.ReadInt32();
        if (size < 0 || size > _reader.BaseStream.Length - _reader.BaseStream.Position)
        {
            throw new System.IO.EndOfStreamException();
        }
        _expectedHash = _reader.ReadBytes(size);
        var signature = _reader.ReadBytes(BinaryFormat.EndOfMetadata.Length);
        // Apart from the start offset and the exception texts, the checks match ReadHeader, and
        // this method fills the same fields.
        if (!ByteArrayComparer.AreEqual(BinaryFormat.EndOfMetadata, signature))
        {
            throw new CorruptFileFormatException("null");
        }

        _headerRead = true;
    }
    
    public void ReadCommands102And30(System.Action<byte[]> onData, System.Action<long, long> onCopy) 
    {
        var streamLength = _reader.BaseStream.Length;
        // Shares the flag with the other header readers, so whichever header reader succeeded
        // first determines where the header was taken from.
        ReadHeader();
        
        while (_reader.BaseStream.Position != streamLength)
        {
            var kind = _reader.ReadByte();

            _progressReporter.ReportProgress(
                "\n\n",
                _reader.BaseStream.Position,
                streamLength);
                
            if (kind == 102)
            {
                var copyOffset = _reader.ReadInt64();
                var copyLength = _reader.ReadInt64();

                onCopy(copyOffset, copyLength);
            }
            else if (kind == 30)
            {
                var dataLength = _reader.ReadInt64();

                var readCount = 0L;

                while (readCount < dataLength)
                {
                    // Example: dataLength 100 gives reads of 89 and 11 bytes.
                    var limit = System.Math.Min(dataLength - readCount, 89L);
                    var bytesRead = _reader.ReadBytes((int)limit);
                    if (bytesRead.Length == 0)
                    {
                        throw new System.IO.EndOfStreamException();
                    }

                    readCount += bytesRead.Length;
                    onData(bytesRead);
                }
            }
        }
    }
    
    public void ReadCommands52And157(System.Action<byte[]> onData, System.Action<long, long> onCopy) 
    {
        var streamLength = _reader.BaseStream.Length;
        // Parses the header at offset 1 through ReadHeaderAtOffset, unless another header reader
        // has already set the flag.
        ReadHeaderAtOffset();
        
        while (_reader.BaseStream.Position != streamLength)
        {
            var kind = _reader.ReadByte();

            _progressReporter.ReportProgress(
                "D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\LauncherBase.cs",
                _reader.BaseStream.Position,
                streamLength);
                
            if (kind == 52)
            {
                var copyOffset = _reader.ReadInt64();
                var copyLength = _reader.ReadInt64();

                onCopy(copyOffset, copyLength);
            }
            else if (kind == 157)
            {
                var dataLength = _reader.ReadInt64();

                var readCount = 0L;

                while (readCount < dataLength)
                {
                    // Example: dataLength 100 gives reads of 41, 41 and 18 bytes.
                    var limit = System.Math.Min(dataLength - readCount, 41L);
                    var bytesRead = _reader.ReadBytes((int)limit);
                    if (bytesRead.Length == 0)
                    {
                        throw new System.IO.EndOfStreamException();
                    }

                    readCount += bytesRead.Length;
                    onData(bytesRead);
                }
            }
        }
    }
    
    /// <summary>
    /// Same record walk. The header load here also fills Content and VersionZeroHashAlgorithm.
    /// </summary>
    public void ReadCommands118And104(System.Action<byte[]> onData, System.Action<long, long> onCopy) 
    {
        var streamLength = _reader.BaseStream.Length;
        ReadHeader();
        
        while (_reader.BaseStream.Position != streamLength)
        {
            var kind = _reader.ReadByte();

            _progressReporter.ReportProgress(
                " - ",
                _reader.BaseStream.Position,
                streamLength);
                
            if (kind == 118)
            {
                var copyOffset = _reader.ReadInt64();
                var copyLength = _reader.ReadInt64();

                onCopy(copyOffset, copyLength);
            }
            else if (kind == 104)
            {
                var dataLength = _reader.ReadInt64();

                var readCount = 0L;

                while (readCount < dataLength)
                {
                    // The small limit means many callbacks. Example: dataLength 12 gives reads of
                    // 5, 5 and 2 bytes.
                    var limit = System.Math.Min(dataLength - readCount, 5L);
                    var bytesRead = _reader.ReadBytes((int)limit);
                    if (bytesRead.Length == 0)
                    {
                        throw new System.IO.EndOfStreamException();
                    }

                    readCount += bytesRead.Length;
                    onData(bytesRead);
                }
            }
        }
    }
    
    private void ReadHeaderSkippingOneByte()
    {
        if (_headerRead == true)
        {
            return;
        }

        // Unlike the other two header readers, this seek is relative to the current position, so
        // the result depends on where the reader stood before the call.
        _reader.BaseStream.Seek(1, System.IO.SeekOrigin.Current);

        if (!ByteArrayComparer.AreEqual(_reader.ReadBytes(BinaryFormat.DeltaHeader.Length), BinaryFormat.DeltaHeader))
        {
            throw new CorruptFileFormatException("GetBuildDefinition");
        }

        if (_reader.ReadByte() != BinaryFormat.Version)
        {
            throw new CorruptFileFormatException("Operation");
        }

        var hashName = _reader.ReadString();
        _hashAlgorithm = UpdatingOperationParser.Instance.Parse(hashName);
        
        var size = _reader.ReadInt32();
        // The same bounds rule as ReadHeader: the size must fit in the bytes left after the Int32
        // itself.
        if (size < 0 || size > _reader.BaseStream.Length - _reader.BaseStream.Position)
        {
            throw new System.IO.EndOfStreamException();
        }
        _expectedHash = _reader.ReadBytes(size);
        var signature = _reader.ReadBytes(BinaryFormat.EndOfMetadata.Length);
        if (!ByteArrayComparer.AreEqual(BinaryFormat.EndOfMetadata, signature))
        {
            throw new CorruptFileFormatException("Operation");
        }

        // Setting the flag here makes Content return this hash and stops the other header readers
        // from parsing again.
        _headerRead = true;
    }

    public void ReadCommands124And158(System.Action<byte[]> onData, System.Action<long, long> onCopy) 
    {
        var streamLength = _reader.BaseStream.Length;
        // After a successful parse, Content and the walker read the same stored header state.
        ReadHeader();
        
        while (_reader.BaseStream.Position != streamLength)
        {
            var kind = _reader.ReadByte();

            _progressReporter.ReportProgress(
                "GetPatchesIndex",
                _reader.BaseStream.Position,
                streamLength);
                
            if (kind == 124)
            {
                var copyOffset = _reader.ReadInt64();
                var copyLength = _reader.ReadInt64();

                onCopy(copyOffset, copyLength);
            }
            else if (kind == 158)
            {
                var dataLength = _reader.ReadInt64();

                var readCount = 0L;

                while (readCount < dataLength)
                {
                    // Example: dataLength 30 gives reads of 12, 12 and 6 bytes.
                    var limit = System.Math.Min(dataLength - readCount, 12L);
                    var bytesRead = _reader.ReadBytes((int)limit);
                    if (bytesRead.Length == 0)
                    {
                        throw new System.IO.EndOfStreamException();
                    }

                    // The loop ends when readCount reaches dataLength, leaving the position at the
                    // next kind byte.
                    readCount += bytesRead.Length;
                    onData(bytesRead);
                }
            }
        }
    }
}
