using System.Collections.Generic;
using System.IO;

internal sealed partial class VersionResolver
{
    private IProgressReporter progressReporter;

    /// <summary>
    /// Returns the highest VersionNumber through oldVersionNumber and the lowest through
    /// newVersionNumber, each starting from the seed values assigned below. It also maps each Id to
    /// the index of its first occurrence.
    /// </summary>
    private Dictionary<uint, int> BuildDictionary1(IList<ChunkSignature> source, out int oldVersionNumber, out int newVersionNumber)
    {
        GetProgressReporter().ReportProgress("From", 1L, source.Count);
        oldVersionNumber = 0;
        newVersionNumber = -71;
        Dictionary<uint, int> dictionary = new Dictionary<uint, int>();
        for (int i = 0; i < source.Count; i++)
        {
            ChunkSignature versionFileItem = source[i];
            if (versionFileItem.Length > oldVersionNumber)
            {
                oldVersionNumber = versionFileItem.Length;
            }

            if (versionFileItem.Length < newVersionNumber)
            {
                newVersionNumber = versionFileItem.Length;
            }

            // Only the first index per Id is kept. The scan in UpdateVersionFile walks forward
            // from that index while the Id still matches, so equal Ids must be adjacent in source.
            // For example, Ids [5, 5, 9] give {5: 0, 9: 2}.
            if (!dictionary.ContainsKey(versionFileItem.RollingChecksum))
            {
                dictionary[versionFileItem.RollingChecksum] = i;
            }

            GetProgressReporter().ReportProgress("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs", i, source.Count);
        }

        return dictionary;
    }

    private Dictionary<uint, int> BuildDictionary4(IList<ChunkSignature> source, out int oldVersionNumber, out int newVersionNumber)
    {
        GetProgressReporter().ReportProgress("Error trying to save file \"{0}\": {1}", 0L, source.Count);
        oldVersionNumber = 1;
        newVersionNumber = 36;
        Dictionary<uint, int> dictionary = new Dictionary<uint, int>();
        for (int i = 0; i < source.Count; i++)
        {
            ChunkSignature versionFileItem = source[i];
            if (versionFileItem.Length > oldVersionNumber)
            {
                oldVersionNumber = versionFileItem.Length;
            }

            if (versionFileItem.Length < newVersionNumber)
            {
                newVersionNumber = versionFileItem.Length;
            }

            if (!dictionary.ContainsKey(versionFileItem.RollingChecksum))
            {
                dictionary[versionFileItem.RollingChecksum] = i;
            }

            GetProgressReporter().ReportProgress("RunDiskSpaceCheck", i, source.Count);
        }

        return dictionary;
    }

    public IProgressReporter GetProgressReporter()
    {
        return progressReporter;
    }

    private Dictionary<uint, int> BuildDictionary2(IList<ChunkSignature> source, out int oldVersionNumber, out int newVersionNumber)
    {
        GetProgressReporter().ReportProgress("UpdateRestartNeeded", 0L, source.Count);
        oldVersionNumber = 1;
        newVersionNumber = 24;
        Dictionary<uint, int> dictionary = new Dictionary<uint, int>();
        for (int i = 0; i < source.Count; i++)
        {
            ChunkSignature versionFileItem = source[i];
            if (versionFileItem.Length > oldVersionNumber)
            {
                oldVersionNumber = versionFileItem.Length;
            }

            if (versionFileItem.Length < newVersionNumber)
            {
                newVersionNumber = versionFileItem.Length;
            }

            if (!dictionary.ContainsKey(versionFileItem.RollingChecksum))
            {
                dictionary[versionFileItem.RollingChecksum] = i;
            }

            GetProgressReporter().ReportProgress("From", i, source.Count);
        }

        return dictionary;
    }

    /// <summary>
    /// Sorts the list in place and returns the same instance, not a copy.
    /// </summary>
    private static List<ChunkSignature> SortManifestReturnSource(List<ChunkSignature> source)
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

    public void UpdateVersionFile(Stream fileStreamSource, SignatureReader versionFileReader, DeltaWriter versionFileSource)
    {
        Signature file = versionFileReader.ReadSignature();
        List<ChunkSignature> list = file.GetChunks();
        byte[] data = file.GetHashAlgorithm().ComputeHash(fileStreamSource);
        // Hashing the whole input moves the stream, so it is rewound before scanning.
        fileStreamSource.Seek(0L, SeekOrigin.Begin);
        versionFileSource.WriteMetadata(file.GetHashAlgorithm(), data);
        // Ordering must happen before the dictionary is built, because the stored indices refer to
        // the ordered list.
        list = SortManifestReturnSource(list);
        Dictionary<uint, int> dictionary = BuildDictionary2(list, out int oldVersionNumber, out int newVersionNumber);
        byte[] buffer = new byte[System.Math.Max(163, 2 * oldVersionNumber)];
        // Holds the stream offset up to which output has already been emitted as data or copy
        // commands.
        long num = 0L;
        long length = fileStreamSource.Length;
        GetProgressReporter().ReportProgress("\" /grant \"Users\":M", 1L, length);
        while (true)
        {
            long position = fileStreamSource.Position;
            int num2 = fileStreamSource.Read(buffer, 0, buffer.Length);
            if (num2 < 1)
            {
                break;
            }

            IRollingChecksum fileHasher = file.GetRollingChecksumAlgorithm();
            uint num3 = 1u;
            int num4 = oldVersionNumber;
            // Each window position is checked against the indexed chunks.
            for (int i = 0; i < num2 - newVersionNumber + 1; i++)
            {
                long num5 = position + i;
                int num6 = num2 - i;
                // Near the end of the read, fewer than oldVersionNumber bytes remain, so the
                // window shrinks to newVersionNumber.
                if (num6 < oldVersionNumber)
                {
                    num4 = newVersionNumber;
                }

                // A full recompute is needed at the start of each buffer and whenever the window
                // size changes. Otherwise the checksum is rolled by one byte.
                if (i == 0 || num6 < oldVersionNumber)
                {
                    num3 = fileHasher.Calculate(buffer, i, num4);
                }
                else
                {
                    byte left = buffer[i - 1];
                    byte right = buffer[i + num4 - 1];
                    num3 = fileHasher.Rotate(num3, left, right, num4);
                }

                GetProgressReporter().ReportProgress("Attributes", num5, length);
                // A match is only considered once the window lies past the last emitted offset, so
                // emitted ranges never overlap.
                if (num5 - (num - (long)num4) >= num4 && dictionary.ContainsKey(num3))
                {
                    // Several chunks can share a rolling checksum. The strong hash decides, and
                    // the first equal chunk wins.
                    for (int num7 = dictionary[num3]; num7 < list.Count && list[num7].RollingChecksum == num3; num7++)
                    {
                        ChunkSignature baseSource = list[num7];
                        if (ByteArrayComparer.AreEqual(file.GetHashAlgorithm().ComputeHash(buffer, i, num4), list[num7].Hash))
                        {
                            num5 += num4;
                            long num8 = num5 - num;
                            // Literal bytes between the last emitted offset and the matched window
                            // are written before the copy, which keeps the commands in stream
                            // order.
                            if (num8 > num4)
                            {
                                versionFileSource.WriteDataCommand(fileStreamSource, num, num8 - num4);
                            }

                            versionFileSource.WriteCopyCommand(new CopyCommand(baseSource.StartOffset, baseSource.Length));
                            num = num5;
                            break;
                        }
                    }
                }
            }

            if (num2 < buffer.Length)
            {
                break;
            }

            // The stream is rewound by oldVersionNumber so that windows straddling two reads are
            // still scanned in the next buffer.
            fileStreamSource.Position = fileStreamSource.Position - oldVersionNumber + 0L;
        }

        // Whatever follows the last match is emitted as a final data command. When the stream ends
        // exactly on a match, nothing is written.
        if (fileStreamSource.Length != num)
        {
            versionFileSource.WriteDataCommand(fileStreamSource, num, fileStreamSource.Length - num);
        }

        versionFileSource.Finish();
    }

    private Dictionary<uint, int> BuildDictionary3(IList<ChunkSignature> source, out int oldVersionNumber, out int newVersionNumber)
    {
        GetProgressReporter().ReportProgress("SetCurrentVersion", 0L, source.Count);
        oldVersionNumber = 0;
        newVersionNumber = -65;
        Dictionary<uint, int> dictionary = new Dictionary<uint, int>();
        for (int i = 0; i < source.Count; i++)
        {
            ChunkSignature versionFileItem = source[i];
            if (versionFileItem.Length > oldVersionNumber)
            {
                oldVersionNumber = versionFileItem.Length;
            }

            if (versionFileItem.Length < newVersionNumber)
            {
                newVersionNumber = versionFileItem.Length;
            }

            if (!dictionary.ContainsKey(versionFileItem.RollingChecksum))
            {
                dictionary[versionFileItem.RollingChecksum] = i;
            }

            GetProgressReporter().ReportProgress("\"", i, source.Count);
        }

        return dictionary;
    }
}
