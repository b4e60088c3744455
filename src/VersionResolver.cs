/*
 * Builds a binary delta between a new file and the signature of an older file. BuildDelta reads
 * the signature, sorts its chunk signatures by rolling checksum and indexes them, so that each
 * checksum maps to the first chunk of its run. It then slides a window over the new file, keeping
 * a weak rolling checksum and confirming each candidate with the signature's strong hash. It emits
 * copy commands for matched chunks and data commands for the bytes between them. Several
 * near-identical index builders differ only in their seed bounds and progress labels. Every method
 * reads one shared progress reporter, which SetProgressReporter must supply first.
 */
using System.Collections.Generic;
using System.IO;

internal sealed partial class VersionResolver
{
    /// <summary>
    /// Read through GetProgressReporter by every scanning method and called without a null check,
    /// so it must be assigned before any of them runs.
    /// </summary>
    private IProgressReporter progressReporter;

    /// <summary>
    /// Returns the longest chunk length through maxChunkSize and the shortest through
    /// minChunkSize, each starting from the seed values assigned below. It also maps each rolling
    /// checksum to the index of its first occurrence.
    /// </summary>
    private Dictionary<uint, int> IndexChunks(IList<ChunkSignature> source, out int maxChunkSize, out int minChunkSize)
    {
        GetProgressReporter().ReportProgress("From", 1L, source.Count);
        maxChunkSize = 0;
        // Lengths are only compared against this seed, so the returned minimum stays -71 unless
        // some chunk length is smaller.
        minChunkSize = -71;
        Dictionary<uint, int> chunkMap = new Dictionary<uint, int>();
        for (int i = 0; i < source.Count; i++)
        {
            ChunkSignature chunk = source[i];
            if (chunk.Length > maxChunkSize)
            {
                maxChunkSize = chunk.Length;
            }

            if (chunk.Length < minChunkSize)
            {
                minChunkSize = chunk.Length;
            }

            // Only the first index per checksum is kept. The scan in BuildDelta walks forward from
            // that index while the checksum still matches, so equal checksums must be adjacent in
            // source. For example, checksums [5, 5, 9] give {5: 0, 9: 2}.
            if (!chunkMap.ContainsKey(chunk.RollingChecksum))
            {
                chunkMap[chunk.RollingChecksum] = i;
            }

            GetProgressReporter().ReportProgress("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs", i, source.Count);
        }

        return chunkMap;
    }

    /// <summary>
    /// Same scan as IndexChunks but seeded with 1 and 36, so the maximum is at least 1 and the
    /// minimum at most 36; lengths [50, 40] give max 50 and min 36.
    /// </summary>
    private Dictionary<uint, int> BuildChunkIndex(IList<ChunkSignature> source, out int maxChunkSize, out int minChunkSize)
    {
        GetProgressReporter().ReportProgress("Error trying to save file \"{0}\": {1}", 0L, source.Count);
        maxChunkSize = 1;
        minChunkSize = 36;
        Dictionary<uint, int> chunkMap = new Dictionary<uint, int>();
        for (int i = 0; i < source.Count; i++)
        {
            ChunkSignature chunk = source[i];
            if (chunk.Length > maxChunkSize)
            {
                maxChunkSize = chunk.Length;
            }

            if (chunk.Length < minChunkSize)
            {
                minChunkSize = chunk.Length;
            }

            if (!chunkMap.ContainsKey(chunk.RollingChecksum))
            {
                chunkMap[chunk.RollingChecksum] = i;
            }

            GetProgressReporter().ReportProgress("RunDiskSpaceCheck", i, source.Count);
        }

        return chunkMap;
    }

    /// <summary>
    /// Returns the same field as GetReporter.
    /// </summary>
    public IProgressReporter GetProgressReporter()
    {
        return progressReporter;
    }

    /// <summary>
    /// The index BuildDelta uses, seeded with 1 and 24; lengths [64, 64, 10] give max 64 and min
    /// 10, while all-64 lengths give min 24, which then sets BuildDelta's shortest window.
    /// </summary>
    private Dictionary<uint, int> IndexChunksByChecksum(IList<ChunkSignature> source, out int maxChunkSize, out int minChunkSize)
    {
        GetProgressReporter().ReportProgress("UpdateRestartNeeded", 0L, source.Count);
        maxChunkSize = 1;
        minChunkSize = 24;
        Dictionary<uint, int> chunkMap = new Dictionary<uint, int>();
        for (int i = 0; i < source.Count; i++)
        {
            ChunkSignature chunk = source[i];
            if (chunk.Length > maxChunkSize)
            {
                maxChunkSize = chunk.Length;
            }

            if (chunk.Length < minChunkSize)
            {
                minChunkSize = chunk.Length;
            }

            if (!chunkMap.ContainsKey(chunk.RollingChecksum))
            {
                chunkMap[chunk.RollingChecksum] = i;
            }

            GetProgressReporter().ReportProgress("From", i, source.Count);
        }

        return chunkMap;
    }

    /// <summary>
    /// Sorts the list in place and returns that same instance, so the caller's list is reordered
    /// too.
    /// </summary>
    private static List<ChunkSignature> SortChunksByChecksum(List<ChunkSignature> source)
    {
        source.Sort(new ChunkSignatureChecksumComparer());
        return source;
    }

    public IProgressReporter GetReporter()
    {
        return progressReporter;
    }

    public void SetProgressReporter(IProgressReporter reporter)
    {
        progressReporter = reporter;
    }

    public void BuildDelta(Stream newFileStream, SignatureReader signatureReader, DeltaWriter deltaWriter)
    {
        Signature signature = signatureReader.ReadSignature();
        List<ChunkSignature> chunks = signature.GetChunks();
        // Hashing reads the stream to its end, so it is rewound before the scan; the whole-file
        // hash goes into the metadata ahead of any command.
        byte[] newFileHash = signature.GetHashAlgorithm().ComputeHash(newFileStream);
        newFileStream.Seek(0L, SeekOrigin.Begin);
        deltaWriter.WriteMetadata(signature.GetHashAlgorithm(), newFileHash);
        // Ordering must happen before the chunkMap is built, because the stored indices refer to
        // the ordered list.
        chunks = SortChunksByChecksum(chunks);
        Dictionary<uint, int> chunkMap = IndexChunksByChecksum(chunks, out int maxChunkSize, out int minChunkSize);
        // The buffer holds at least two of the largest chunks, so a full window still fits after
        // the rewind overlap; max 64 gives 163 bytes, max 100 gives 200.
        byte[] buffer = new byte[System.Math.Max(163, 2 * maxChunkSize)];
        // End, in the new file, of the last copied region; bytes from here up to the next match
        // become a data command.
        long lastMatchPosition = 0L;
        long length = newFileStream.Length;
        GetProgressReporter().ReportProgress("\" /grant \"Users\":M", 1L, length);
        while (true)
        {
            long position = newFileStream.Position;
            int read = newFileStream.Read(buffer, 0, buffer.Length);
            if (read < 1)
            {
                break;
            }

            IRollingChecksum checksumAlgorithm = signature.GetRollingChecksumAlgorithm();
            uint checksum = 1u;
            int chunkSize = maxChunkSize;
            // A window starts only where at least minChunkSize bytes are left; with read 163 and
            // min 24, i runs from 0 to 139.
            for (int i = 0; i < read - minChunkSize + 1; i++)
            {
                long readSoFar = position + i;
                int remainingBytes = read - i;
                // Near the end of the read, fewer than maxChunkSize bytes remain, so the
                // window shrinks to minChunkSize.
                if (remainingBytes < maxChunkSize)
                {
                    chunkSize = minChunkSize;
                }

                // The checksum is recomputed in full at the buffer start and once the window has
                // shrunk; otherwise Rotate drops buffer[i-1] and adds the new last byte of the
                // window.
                if (i == 0 || remainingBytes < maxChunkSize)
                {
                    checksum = checksumAlgorithm.Calculate(buffer, i, chunkSize);
                }
                else
                {
                    byte left = buffer[i - 1];
                    byte right = buffer[i + chunkSize - 1];
                    checksum = checksumAlgorithm.Rotate(checksum, left, right, chunkSize);
                }

                GetProgressReporter().ReportProgress("Attributes", readSoFar, length);
                // The test reduces to readSoFar >= lastMatchPosition, so windows overlapping the
                // previous match are skipped; with lastMatch 100 and chunkSize 64, position 99
                // gives 63 and is skipped, while 100 gives 64 and is tested.
                if (readSoFar - (lastMatchPosition - chunkSize) >= chunkSize && chunkMap.ContainsKey(checksum))
                {
                    // Walks the sorted run of equal checksums from its first index; the strong
                    // hash separates weak-checksum collisions, and the first confirmed chunk wins.
                    for (int index = chunkMap[checksum]; index < chunks.Count && chunks[index].RollingChecksum == checksum; index++)
                    {
                        ChunkSignature chunk = chunks[index];
                        if (ByteArrayComparer.AreEqual(signature.GetHashAlgorithm().ComputeHash(buffer, i, chunkSize), chunks[index].Hash))
                        {
                            // readSoFar becomes the window end; with lastMatch 0, a window at 10
                            // and size 64, readSoFar is 74, missing is 74 and 10 data bytes are
                            // written from offset 0.
                            readSoFar += chunkSize;
                            long missing = readSoFar - lastMatchPosition;
                            if (missing > chunkSize)
                            {
                                deltaWriter.WriteDataCommand(newFileStream, lastMatchPosition, missing - chunkSize);
                            }

                            // The copy refers to the old file through the chunk's recorded offset
                            // and length.
                            deltaWriter.WriteCopyCommand(new DataRange(chunk.StartOffset, chunk.Length));
                            lastMatchPosition = readSoFar;
                            break;
                        }
                    }
                }
            }

            // A short read means the stream has ended, so there is nothing left to rewind for.
            if (read < buffer.Length)
            {
                break;
            }

            // The stream is rewound by maxChunkSize so that windows straddling two reads are
            // still scanned in the next buffer.
            newFileStream.Position = newFileStream.Position - maxChunkSize;
        }

        // Bytes after the last match are written as data; when the last match reaches the end of
        // the file, nothing is added.
        if (newFileStream.Length != lastMatchPosition)
        {
            deltaWriter.WriteDataCommand(newFileStream, lastMatchPosition, newFileStream.Length - lastMatchPosition);
        }

        // Called only after every data and copy command has been written.
        deltaWriter.Finish();
    }

    /// <summary>
    /// Same scan seeded with 0 and -65, so the minimum stays -65 unless some chunk length is
    /// smaller.
    /// </summary>
    private Dictionary<uint, int> MapChunks(IList<ChunkSignature> source, out int maxChunkSize, out int minChunkSize)
    {
        GetProgressReporter().ReportProgress("SetCurrentVersion", 0L, source.Count);
        maxChunkSize = 0;
        minChunkSize = -65;
        Dictionary<uint, int> chunkMap = new Dictionary<uint, int>();
        for (int i = 0; i < source.Count; i++)
        {
            ChunkSignature chunk = source[i];
            if (chunk.Length > maxChunkSize)
            {
                maxChunkSize = chunk.Length;
            }

            if (chunk.Length < minChunkSize)
            {
                minChunkSize = chunk.Length;
            }

            if (!chunkMap.ContainsKey(chunk.RollingChecksum))
            {
                chunkMap[chunk.RollingChecksum] = i;
            }

            GetProgressReporter().ReportProgress("\"", i, source.Count);
        }

        return chunkMap;
    }
}
