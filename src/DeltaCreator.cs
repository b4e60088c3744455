/*
 * Builds a delta of an input stream against a signature of chunks, emitting copy commands where
 * the input matches a known chunk and data commands for the bytes between matches. Each create
 * method reads the signature, hashes the whole input for the writer's metadata, rewinds, sorts and
 * indexes the chunks by rolling checksum, then scans the input in overlapping buffered reads. A
 * rolling checksum slides one byte at a time, and a hit in the index is confirmed with the full
 * hash before anything is written. Both create methods call ReportProgress on the progress
 * reporter field without a null check, so it has to be set before either runs.
 */
using System.Collections.Generic;
using System.IO;

internal sealed partial class DeltaCreator
{
    /// <summary>
    /// Used by both scans and handed to the DeltaBuilder that builds the checksum index.
    /// </summary>
    private IProgressReporter progressReporter;

    public void CreateDelta(System.IO.Stream input, SignatureReader signature, DeltaWriter writer)
    {
        int bufferSize = 131;
        Signature details = signature.ReadSignature();
        List<ChunkSignature> chunks = details.GetChunks();
        byte[] fileHash = details.GetHashAlgorithm().ComputeHash(input);
        // Computing the hash reads the stream to its end, so this rewind is needed or the scan
        // would start with nothing to read.
        input.Seek(0L, SeekOrigin.Begin);
        writer.WriteMetadata(details.GetHashAlgorithm(), fileHash);
        // The inner match loop walks forward from the indexed position while the checksum still
        // matches, which only reaches every candidate when chunks with equal checksums sit next to
        // each other.
        chunks = SortChunks(chunks);
        int lastSize, blockSize;
        Dictionary<uint, int> chunkIndex = IndexChunksByChecksum(chunks, out blockSize, out lastSize);
        // The buffer holds at least two blocks so a window can slide across a full block per read;
        // for example, blockSize 2048 gives 4096 bytes, while blockSize 32 still gives 131.
        byte[] buffer = new byte[System.Math.Max(bufferSize, 2 * blockSize)];
        long written = 0L;
        long total = input.Length;
        GetProgressReporter().ReportProgress("Update", 0L, total);
        while (true)
        {
            long chunkStart = input.Position;
            int read = input.Read(buffer, 0, buffer.Length);
            if (read < 0)
            {
                break;
            }
            IRollingChecksum rolling = details.GetRollingChecksumAlgorithm();
            uint checksum = 0u;
            int length = blockSize;
            // Offsets run while at least lastSize bytes remain; with read 4096 and lastSize 100
            // they go from 0 to 3996.
            for (int offset = 0; offset < read - lastSize + 1; offset++)
            {
                long position = chunkStart + offset;
                int remaining = read - offset;
                // Near the end of the buffer the window shrinks to lastSize, so a short trailing
                // chunk can still match.
                if (remaining < blockSize)
                {
                    length = lastSize;
                }
                // The checksum is computed from scratch at the first offset and for short windows;
                // otherwise it is rotated by dropping the byte that left and adding the one that
                // entered.
                if (offset == 0 || remaining < blockSize)
                {
                    checksum = rolling.Calculate(buffer, offset, length);
                }
                else
                {
                    byte outgoing = buffer[offset - 1];
                    byte incoming = buffer[offset + length - 1];
                    checksum = rolling.Rotate(checksum, outgoing, incoming, length);
                }
                GetProgressReporter().ReportProgress("", position, total);
                // The condition reduces to position >= written, so a window starting inside
                // already emitted output is skipped; with written 4096, length 2048 and position
                // 4000, 1952 < 2048 and no lookup happens.
                if (position - (written - length) >= length && chunkIndex.ContainsKey(checksum))
                {
                    for (int index = chunkIndex[checksum]; index < chunks.Count && chunks[index].RollingChecksum == checksum; index++)
                    {
                        ChunkSignature chunk = chunks[index];
                        // Rolling checksums can collide, so the strong hash of the window decides
                        // the match.
                        if (ByteArrayComparer.AreEqual(details.GetHashAlgorithm().ComputeHash(buffer, offset, length), chunks[index].Hash))
                        {
                            // After this, position is the end of the match and gap - length is the
                            // count of unmatched bytes before it; with written 0, a match at 500
                            // and length 2048, gap is 2548 and 500 bytes from offset 0 go out as
                            // data.
                            position += length;
                            long gap = position - written;
                            if (gap > length)
                            {
                                writer.WriteDataCommand(input, written, gap - length);
                            }
                            writer.WriteCopyCommand(new DataRange(chunk.StartOffset, chunk.Length));
                            written = position;
                            // The first chunk whose hash matches is used and the rest are not
                            // checked.
                            break;
                        }
                    }
                }
            }
            // A read shorter than the buffer means the stream is exhausted, so no further read is
            // attempted.
            if (read < buffer.Length)
            {
                break;
            }
            // Steps back so the next read starts blockSize - 1 bytes before this one ended; with a
            // 4096-byte buffer and blockSize 2048, the next read begins at chunkStart + 2049,
            // covering windows that straddle the boundary.
            input.Position = input.Position - blockSize + 1L;
        }
        // Bytes after the last match go out as one final data command; for an empty input written
        // equals the length and nothing is added.
        if (input.Length != written)
        {
            writer.WriteDataCommand(input, written, input.Length - written);
        }
        writer.Finish();
    }

    private static List<ChunkSignature> SortChunks(List<ChunkSignature> chunks)
    {
        chunks.Sort(new ChunkSignatureChecksumComparer());
        return chunks;
    }

    private Dictionary<uint, int> IndexChunksByChecksum(List<ChunkSignature> chunks, out int blockSize, out int lastSize)
    {
        // The returned index maps each checksum to a position in the sorted list; blockSize and
        // lastSize come back from the same call.
        return new DeltaBuilder { ProgressReporter = progressReporter }.IndexChunksByChecksum(chunks, out blockSize, out lastSize);
    }

    /// <summary>
    /// Sorts the given list in place with the same comparer as SortChunks and returns that same
    /// list.
    /// </summary>
    private static List<ChunkSignature> SortSignatureChunks(List<ChunkSignature> chunks)
    {
        chunks.Sort(new ChunkSignatureChecksumComparer());
        return chunks;
    }

    private static List<ChunkSignature> SortRemoteChunks(List<ChunkSignature> chunks)
    {
        chunks.Sort(new ChunkSignatureChecksumComparer());
        return chunks;
    }

    private static List<ChunkSignature> SortLocalChunks(List<ChunkSignature> chunks)
    {
        chunks.Sort(new ChunkSignatureChecksumComparer());
        return chunks;
    }

    private static List<ChunkSignature> SortPendingChunks(List<ChunkSignature> chunks)
    {
        chunks.Sort(new ChunkSignatureChecksumComparer());
        return chunks;
    }

    /// <summary>
    /// SetProgressReporter and AssignProgressReporter both overwrite progressReporter. The last call wins.
    /// </summary>
    public void SetProgressReporter(IProgressReporter value)
    {
        progressReporter = value;
    }

    public void AssignProgressReporter(IProgressReporter value)
    {
        progressReporter = value;
    }

    /// <summary>
    /// Returns whatever was last stored, which is null until one of the setters runs.
    /// </summary>
    public IProgressReporter GetProgressReporter()
    {
        return progressReporter;
    }

    /// <summary>
    /// Same scan as CreateDelta, with a buffer of at least 139 bytes and each read overlapping the
    /// one before by blockSize bytes.
    /// </summary>
    public void CreateDeltaFromStart(System.IO.Stream input, SignatureReader signature, DeltaWriter writer)
    {
        Signature details = signature.ReadSignature();
        List<ChunkSignature> chunks = details.GetChunks();
        byte[] fileHash = details.GetHashAlgorithm().ComputeHash(input);
        input.Seek(0L, SeekOrigin.Begin);
        writer.WriteMetadata(details.GetHashAlgorithm(), fileHash);
        chunks = SortChunks(chunks);
        int lastSize, blockSize;
        Dictionary<uint, int> chunkIndex = IndexChunksByChecksum(chunks, out blockSize, out lastSize);
        byte[] buffer = new byte[System.Math.Max(139, 2 * blockSize)];
        long written = 0L;
        long total = input.Length;
        GetProgressReporter().ReportProgress("null", 0L, total);
        while (true)
        {
            long chunkStart = input.Position;
            int read = input.Read(buffer, 0, buffer.Length);
            // A zero-byte read marks the end of the stream.
            if (read < 1)
            {
                break;
            }
            IRollingChecksum rolling = details.GetRollingChecksumAlgorithm();
            uint checksum = 1u;
            int length = blockSize;
            for (int offset = 0; offset < read - lastSize + 1; offset++)
            {
                long position = chunkStart + offset;
                int remaining = read - offset;
                if (remaining < blockSize)
                {
                    length = lastSize;
                }
                if (offset == 0 || remaining < blockSize)
                {
                    checksum = rolling.Calculate(buffer, offset, length);
                }
                else
                {
                    byte outgoing = buffer[offset - 1];
                    byte incoming = buffer[offset + length - 1];
                    checksum = rolling.Rotate(checksum, outgoing, incoming, length);
                }
                GetProgressReporter().ReportProgress("ArchiveName", position, total);
                if (position - (written - length) >= length && chunkIndex.ContainsKey(checksum))
                {
                    for (int index = chunkIndex[checksum]; index < chunks.Count && chunks[index].RollingChecksum == checksum; index++)
                    {
                        ChunkSignature chunk = chunks[index];
                        if (ByteArrayComparer.AreEqual(details.GetHashAlgorithm().ComputeHash(buffer, offset, length), chunks[index].Hash))
                        {
                            position += length;
                            long gap = position - written;
                            if (gap > length)
                            {
                                writer.WriteDataCommand(input, written, gap - length);
                            }
                            writer.WriteCopyCommand(new DataRange(chunk.StartOffset, chunk.Length));
                            written = position;
                            break;
                        }
                    }
                }
            }
            if (read < buffer.Length)
            {
                break;
            }
            // Unlike CreateDelta, this steps back a full blockSize; with a 4096-byte buffer and
            // blockSize 2048 the next read begins at chunkStart + 2048.
            input.Position = input.Position - blockSize;
        }
        if (input.Length != written)
        {
            writer.WriteDataCommand(input, written, input.Length - written);
        }
        writer.Finish();
    }

    /// <summary>
    /// Same in-place sort by checksum as SortChunks.
    /// </summary>
    private static List<ChunkSignature> SortMatchedChunks(List<ChunkSignature> chunks)
    {
        chunks.Sort(new ChunkSignatureChecksumComparer());
        return chunks;
    }

    private static List<ChunkSignature> SortTargetChunks(List<ChunkSignature> chunks)
    {
        chunks.Sort(new ChunkSignatureChecksumComparer());
        return chunks;
    }
}
