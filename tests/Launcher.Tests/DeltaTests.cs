/*
 * Tests the delta patching code end to end on in-memory data. SignatureOf writes a basis file's
 * signature, BuildDelta runs a delta builder against that signature, and Apply rebuilds the new
 * file with DeltaApplier in a fresh temporary folder. Random files come from fixed seeds, so every
 * run sees the same bytes. Other tests feed hand-made records to each command reader and check the
 * rolling checksum's sliding window, that every checksum variant returns, and that
 * CryptoHashProvider matches SHA256.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using DeltaCompression;
using Launcher.Core;
using Xunit;

public class DeltaTests
{
    /// <summary>
    /// This is the default chunk size for signatures and the window width in the rotation test.
    /// </summary>
    private const int ChunkSize = 64;

    private sealed class NoProgress : IProgressReporter
    {
        public void ReportProgress(string operation, long currentPosition, long total)
        {
        }
    }

    /// <summary>
    /// A seeded Random gives the same bytes on every run, so failures repeat; different seeds give
    /// unrelated data.
    /// </summary>
    private static byte[] RandomBytes(int seed, int count)
    {
        byte[] bytes = new byte[count];
        new Random(seed).NextBytes(bytes);
        return bytes;
    }

    // Nothing in the program writes signatures: this writes the layout SignatureReader reads.
    private static byte[] SignatureOf(byte[] basis, int chunkSize = ChunkSize)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(BinaryFormat.SignatureHeader);
        writer.Write(BinaryFormat.Version);
        // BinaryWriter writes a string with a one-byte length prefix, so "SHA1" takes five bytes,
        // here and in the delta metadata.
        writer.Write("SHA1");
        writer.Write(BinaryFormat.EndOfMetadata);
        IRollingChecksum checksum = new PatcherConstants();
        // Each chunk record holds a ushort length, the 4-byte rolling checksum and a 20-byte
        // SHA-1, and the last chunk may be short. For example, 1000 bytes in chunks of 64 give 15
        // full records and one of 40 bytes.
        for (int offset = 0; offset < basis.Length; offset += chunkSize)
        {
            int length = Math.Min(chunkSize, basis.Length - offset);
            writer.Write((ushort)length);
            writer.Write(checksum.Calculate(basis, offset, length));
            writer.Write(SHA1.HashData(basis.AsSpan(offset, length)));
        }
        return stream.ToArray();
    }

    private static byte[] BuildDelta(byte[] basis, byte[] newFile, Action<Stream, SignatureReader, DeltaWriter> build = null, int chunkSize = ChunkSize)
    {
        MemoryStream delta = new MemoryStream();
        // When no builder is passed, DeltaBuilder.BuildDelta is used. Every builder takes the new
        // file, the reader over the basis signature and a writer over the output stream.
        build ??= new DeltaBuilder { ProgressReporter = new NoProgress() }.BuildDelta;
        build(new MemoryStream(newFile), new SignatureReader(new MemoryStream(SignatureOf(basis, chunkSize))), new DeltaWriter(delta));
        return delta.ToArray();
    }

    private static byte[] Apply(byte[] basis, byte[] delta)
    {
        // A fresh GUID name keeps each call's files apart. The finally block deletes the folder
        // even when DeltaApplier throws, which the refusal tests rely on.
        string folder = Path.Combine(Path.GetTempPath(), "delta-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        try
        {
            File.WriteAllBytes(Path.Combine(folder, "basis"), basis);
            File.WriteAllBytes(Path.Combine(folder, "delta"), delta);
            DeltaApplier.Apply(Path.Combine(folder, "basis"), Path.Combine(folder, "delta"), Path.Combine(folder, "output"));
            return File.ReadAllBytes(Path.Combine(folder, "output"));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void EveryBuilderMakesADeltaOfMovedChangedAndNewBlocksThatRebuildsTheNewFile()
    {
        byte[] basis = RandomBytes(1, 8000);
        // The four bytes the collision block changes are fixed at 100, so the increments and
        // decrements below stay between 0 and 255 without wrapping.
        basis[10] = basis[11] = basis[100] = basis[101] = 100;
        // This is a 2000-byte block from offset 1000; XOR with 0xFF then inverts two of its bytes.
        byte[] changed = basis.Skip(1000).Take(2000).ToArray();
        changed[700] ^= 0xFF;
        changed[1500] ^= 0xFF;
        // The first chunk with one byte pair moved up and another down: the same rolling
        // checksum, another strong hash.
        byte[] collision = basis.Take(256).ToArray();
        collision[10]++;
        collision[11]--;
        collision[100]--;
        collision[101]++;
        // The new file is 2500 + 2000 + 300 + 256 + 1000 + 500 = 6556 bytes. It holds a moved
        // block from offset 5000, the changed block, new random bytes, the collision chunk, the
        // basis start and the basis's last 500 bytes.
        byte[] newFile = basis.Skip(5000).Take(2500)
            .Concat(changed)
            .Concat(RandomBytes(2, 300))
            .Concat(collision)
            .Concat(basis.Take(1000))
            .Concat(basis.Skip(7500))
            .ToArray();
        DeltaCreator creator = new DeltaCreator();
        creator.SetProgressReporter(new NoProgress());
        VersionResolver resolver = new VersionResolver();
        resolver.SetProgressReporter(new NoProgress());
        var builders = new (string Name, Action<Stream, SignatureReader, DeltaWriter> Build)[]
        {
            ("DeltaBuilder.BuildDelta", new DeltaBuilder { ProgressReporter = new NoProgress() }.BuildDelta),
            ("DeltaCreator.CreateDelta", creator.CreateDelta),
            ("DeltaCreator.CreateDeltaFromStart", creator.CreateDeltaFromStart),
            ("VersionResolver.BuildDelta", resolver.BuildDelta),
        };

        // Chunks of 256 bytes are larger than every builder's own read size.
        foreach (var builder in builders)
        {
            // Running each builder on a task with a 10-second wait turns a builder that never
            // returns into a failed assertion instead of a hung test run.
            System.Threading.Tasks.Task<byte[]> building = System.Threading.Tasks.Task.Run(() => BuildDelta(basis, newFile, builder.Build, 256));
            Assert.True(building.Wait(TimeSpan.FromSeconds(10)), builder.Name + " never ends");
            Assert.True(newFile.SequenceEqual(Apply(basis, building.Result)), builder.Name);
            // Each delta must stay under 6556 / 2 = 3278 bytes, so matched blocks have to be sent
            // as copies rather than as data.
            Assert.True(building.Result.Length < newFile.Length / 2, builder.Name + ": " + building.Result.Length);
        }
    }

    [Fact]
    public void UnchangedFileIsCopiedWholeIncludingItsLastPartialChunk()
    {
        byte[] basis = RandomBytes(3, 1000);

        byte[] delta = BuildDelta(basis, basis);

        // Metadata: header, version, "SHA1", hash length and 20-byte hash, end of metadata. Then
        // one 17-byte copy command per chunk: 15 full chunks and the last one of 40 bytes.
        int metadata = BinaryFormat.DeltaHeader.Length + 1 + 5 + 4 + 20 + BinaryFormat.EndOfMetadata.Length;
        // Each copy command is one kind byte and two 8-byte longs, as Records writes them, which
        // makes 17 bytes. The count of sixteen commands shows that adjacent chunks are not merged
        // into one copy.
        Assert.Equal(metadata + 16 * 17, delta.Length);
        Assert.Equal(basis, Apply(basis, delta));
    }

    [Fact]
    public void EmptyNewFileGivesAnEmptyFile()
    {
        byte[] basis = RandomBytes(4, 500);

        // An empty new file must rebuild as an empty file, not as a copy of the basis.
        Assert.Empty(Apply(basis, BuildDelta(basis, new byte[0])));
    }

    [Fact]
    public void DeltaWithWrongHeaderOrVersionIsRefused()
    {
        byte[] basis = RandomBytes(5, 500);
        byte[] delta = BuildDelta(basis, RandomBytes(6, 300));

        byte[] wrongHeader = (byte[])delta.Clone();
        wrongHeader[0] ^= 0xFF;
        Assert.Throws<CorruptFileFormatException>(() => Apply(basis, wrongHeader));

        byte[] wrongVersion = (byte[])delta.Clone();
        // The byte right after the header is the format byte; the test expects the value 2 to be
        // refused.
        wrongVersion[BinaryFormat.DeltaHeader.Length] = 2;
        Assert.Throws<CorruptFileFormatException>(() => Apply(basis, wrongVersion));
    }

    [Fact]
    public void ResultThatMissesTheCarriedHashIsRefused()
    {
        byte[] basis = RandomBytes(7, 500);
        byte[] delta = BuildDelta(basis, RandomBytes(8, 300));
        // This flips the delta's last byte. The test expects the applier to notice that the
        // rebuilt file no longer matches the hash carried in the metadata.
        delta[delta.Length - 1] ^= 0xFF;

        Assert.Throws<CorruptFileFormatException>(() => Apply(basis, delta));
    }

    /// <summary>
    /// The walkers' layout: the delta header (after lead bytes, with the format byte given), then a
    /// copy record, a data record and a copy record under the kind bytes given.
    /// </summary>
    private static byte[] Records(int lead, byte format, byte copy, byte data, byte[] payload)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        // Zero bytes placed before the header serve walkers that skip bytes before reading it,
        // such as the one using GetExpectedHashSkippingOneByte.
        writer.Write(new byte[lead]);
        writer.Write(BinaryFormat.DeltaHeader);
        writer.Write(format);
        writer.Write("SHA1");
        // An int length of 20 and twenty bytes fill the hash field, matching the metadata size
        // counted in the unchanged-file test.
        writer.Write(20);
        writer.Write(new byte[20]);
        writer.Write(BinaryFormat.EndOfMetadata);
        // Copy records carry an offset and a length as longs: (7, 9) here and (11, 13) after the
        // data record. The data record's long length is followed by the payload.
        writer.Write(copy); writer.Write(7L); writer.Write(9L);
        writer.Write(data); writer.Write((long)payload.Length); writer.Write(payload);
        writer.Write(copy); writer.Write(11L); writer.Write(13L);
        return stream.ToArray();
    }

    /// <summary>
    /// onData receives the bytes of data records, and onCopy receives a copy's offset and length.
    /// </summary>
    private delegate void Walk(Action<byte[]> onData, Action<long, long> onCopy);

    [Fact]
    public void EveryDeltaWalkerHandsOnItsRecordsWholeAndReadsItsHeaderOnce()
    {
        byte[] payload = RandomBytes(11, 200);
        Func<Stream, CalviTor.Patch.Launcher.UpdatingContext> a = s => new CalviTor.Patch.Launcher.UpdatingContext(s, new NoProgress());
        Func<Stream, CalviTor.Patch.Launcher.Core.UpdatingContext> b = s => new CalviTor.Patch.Launcher.Core.UpdatingContext(s, new NoProgress());
        Func<Stream, DeltaCommandReader> c = s => new DeltaCommandReader(s, new NoProgress());
        // Each entry gives the walker's lead bytes, format byte, and copy and data kind bytes. It
        // also gives an opener that returns the walk method plus an accessor touching the parsed
        // header, or null where there is none to touch.
        var walkers = new (string Name, int Lead, byte Format, byte Copy, byte Data, Func<Stream, (Walk, Action)> Open)[]
        {
            ("ReadCommands", 0, 1, 96, 128, s => { var r = a(s); return (r.ReadCommands, () => r.GetHashAlgorithm()); }),
            ("ReadCommands88And142", 0, 1, 88, 142, s => { var r = a(s); return (r.ReadCommands88And142, () => r.GetHashAlgorithm()); }),
            ("ReadCommands59And91", 0, 1, 59, 91, s => { var r = a(s); return (r.ReadCommands59And91, () => r.GetHashAlgorithm()); }),
            ("ReadCommands19And21", 0, 1, 19, 21, s => { var r = b(s); return (r.ReadCommands19And21, () => _ = r.Version); }),
            ("ReadCommands43And51", 0, 1, 43, 51, s => { var r = b(s); return (r.ReadCommands43And51, () => _ = r.Version); }),
            ("ReadCommands8And129", 1, 1, 8, 129, s => { var r = b(s); return (r.ReadCommands8And129, () => _ = r.Version); }),
            ("ReadCommands106And95", 0, 1, 106, 95, s => { var r = b(s); return (r.ReadCommands106And95, () => _ = r.Version); }),
            ("ReadCommands27And119", 0, 1, 27, 119, s => { var r = b(s); return (r.ReadCommands27And119, () => _ = r.Version); }),
            ("ReadCommands31And95", 0, 1, 31, 95, s => { var r = b(s); return (r.ReadCommands31And95, () => _ = r.Version); }),
            ("ReadCommands72And171", 0, 0, 72, 171, s => { var r = c(s); return (r.ReadCommands72And171, () => _ = r.VersionZeroHashAlgorithm); }),
            ("ReadCommands22And74", 0, 1, 22, 74, s => { var r = c(s); return (r.ReadCommands22And74, () => _ = r.Content); }),
            ("ReadCommands102And30", 0, 1, 102, 30, s => { var r = c(s); return (r.ReadCommands102And30, () => _ = r.Content); }),
            ("ReadCommands52And157", 1, 1, 52, 157, s => { var r = c(s); return (r.ReadCommands52And157, null); }),
            ("ReadCommands118And104", 0, 1, 118, 104, s => { var r = c(s); return (r.ReadCommands118And104, () => _ = r.Content); }),
            ("ReadCommands124And158", 0, 1, 124, 158, s => { var r = c(s); return (r.ReadCommands124And158, () => _ = r.Content); }),
            ("71/134", 0, 1, 71, 134, s => { var r = c(s); return (r.ReadCommands71And134, () => _ = r.Content); }),
            ("84/58", 0, 1, 84, 58, s => { var r = c(s); return (r.ReadCommands84And58, () => _ = r.Content); }),
            ("49/136", 1, 1, 49, 136, s => { var r = c(s); return (r.ReadCommands49And136, () => r.GetExpectedHashSkippingOneByte()); }),
            ("92/31", 0, 1, 92, 31, s => { var r = c(s); return (r.ReadCommands92And31, () => _ = r.Content); }),
        };
        foreach (var walker in walkers)
        {
            MemoryStream stream = new MemoryStream(Records(walker.Lead, walker.Format, walker.Copy, walker.Data, payload));
            (Walk walk, Action access) = walker.Open(stream);
            List<long> copies = new List<long>();
            MemoryStream data = new MemoryStream();
            walk(bytes => data.Write(bytes), (offset, length) =>
            {
                // The header accessor runs inside the copy callback with the stream position
                // compared before and after, so a walker that seeks back to reread its header
                // fails here.
                long position = stream.Position;
                access?.Invoke();
                Assert.True(position == stream.Position, walker.Name + " read its header again");
                copies.Add(offset);
                copies.Add(length);
            });
            // Copies must arrive in record order, and the data bytes, joined together, must equal
            // the payload.
            Assert.True(new long[] { 7, 9, 11, 13 }.SequenceEqual(copies), walker.Name);
            Assert.True(payload.SequenceEqual(data.ToArray()), walker.Name);
        }
    }

    [Fact]
    public void RotatedChecksumEqualsTheChecksumOfTheMovedWindow()
    {
        byte[] data = RandomBytes(9, 300);
        IRollingChecksum checksum = new PatcherConstants();

        uint rolling = checksum.Calculate(data, 0, ChunkSize);
        // Offsets run from 1 through 236, each sliding the 64-byte window by one byte. The byte at
        // offset - 1 leaves the window, the byte at offset + 63 enters, and the rotated sum must
        // equal a fresh Calculate.
        for (int offset = 1; offset + ChunkSize <= data.Length; offset++)
        {
            rolling = checksum.Rotate(rolling, data[offset - 1], data[offset + ChunkSize - 1], ChunkSize);
            Assert.Equal(checksum.Calculate(data, offset, ChunkSize), rolling);
        }
    }

    [Fact]
    public void EveryChecksumOfTheRollingFamilyEnds()
    {
        PatcherConstants constants = new PatcherConstants();
        foreach (Func<byte[], int, int, uint> checksum in new Func<byte[], int, int, uint>[] { constants.Checksum01, constants.Checksum02, constants.Checksum04, constants.Checksum06, constants.Checksum08, constants.Checksum10, constants.Checksum12, constants.Checksum13, constants.Checksum15, constants.Checksum17, constants.Checksum19, constants.Checksum20, constants.Checksum25, constants.Checksum27 })
        {
            // Each variant sums the two bytes 1 and 2 on its own task, and fails the test if it
            // takes more than five seconds.
            System.Threading.Tasks.Task<uint> sum = System.Threading.Tasks.Task.Run(() => checksum(new byte[] { 1, 2 }, 0, 2));
            Assert.True(sum.Wait(TimeSpan.FromSeconds(5)), checksum.Method.Name + " never ends");
        }
    }

    [Fact]
    public void CryptoHashProviderDigestsStreamsAndBufferRanges()
    {
        byte[] data = RandomBytes(10, 1000);
        CryptoHashProvider provider = new CryptoHashProvider("SHA256", SHA256.Create());

        Assert.Equal(SHA256.HashData(data), provider.ComputeHash(new MemoryStream(data)));
        // The range form hashes 400 bytes from offset 100, that is, bytes 100 through 499.
        Assert.Equal(SHA256.HashData(data.AsSpan(100, 400)), provider.ComputeHash(data, 100, 400));
    }
}
