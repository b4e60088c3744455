using System.Collections.Generic;
using System.IO;

/// <summary>
/// What the obfuscated delta readers keep: the delta stream, where progress goes, whether the
/// header has been read, the new file's hash and the hash algorithm.
/// </summary>
internal abstract class VVWWWWWWVWVVWVVWWWWWWWVWWWWWVVWVWWWVWWVVVWWVWWV
{
    protected readonly BinaryReader WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV;
    protected readonly IProgressReporter WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW;
    protected bool VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW;
    protected byte[] VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
    protected HashProvider WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;

    protected VVWWWWWWVWVVWVVWWWWWWWVWWWWWVVWVWWWVWWVVVWWVWWV(Stream delta, IProgressReporter progress)
    {
        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV = new BinaryReader(delta);
        WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW = progress;
    }
}

internal static class VVVWWVWWVVVWVVVVWVVVVWWWWWWVWWVVWVWWVVVVWWVWVVV
{
    public static readonly byte[] VWVWVVVVVVVVVWVVVWVWVWVVVWWVWWWWVVVWWVWWWWWWWWW = BinaryFormat.DeltaHeader;
    public static readonly byte[] WWWVVWVVWWVWVWWWVWWWWWWVVWWWWVWWWVWWVVWWVWWVVVV = BinaryFormat.EndOfMetadata;
}

/// <summary>
/// The obfuscated delta builder's own missing members, handing on to its twins and to DeltaBuilder.
/// </summary>
internal sealed partial class WVVWVVVVWWVVVWWVVVWWWVWVVWWVVVVVWWVWVVWVVWVWWVV
{
    private IProgressReporter VVVWWWWVWWVWWVVWWWWWWVWWWVWVVWVVWVVVWWWVVVWWWVW() { return GetContext(); }
    private IProgressReporter VWVWWWWVWVWVVWVWVVWVVWWVWVWWVWVVVVWVVWVVVWWVVVV() { return GetContext(); }
    private IProgressReporter WVWWWWWVVVWVVVWWWVVWVVVWVVVWWVVVWWVVWVWVVVWVWVV() { return GetContext(); }
    private IProgressReporter WWWWVVWWVVVWWWWWWVWVVVWWVWVWVVVVVWVWWVVWWWVWVVW() { return GetContext(); }
    private static List<ChunkSignature> VVWVWWVVVVVVVVWWVVWVVVVWVVVWWVVVWVVWWVVWWVVWWVW(List<ChunkSignature> chunks) { return SortChunks(chunks); }
    private static List<ChunkSignature> WVVVVVVVWVWWVVWWVWWWWWWVWVVWVVWVVWVWWVVWVWVWWVV(List<ChunkSignature> chunks) { return SortChunks(chunks); }
    private Dictionary<uint, int> VWWWWWVWWVWVWWVVWWWWVWWWVVWVWVWVWVWWWWWVWWVVVVW(List<ChunkSignature> chunks, out int blockSize, out int lastSize) { return new DeltaBuilder { ProgressReporter = er }.IndexChunksByChecksum(chunks, out blockSize, out lastSize); }
    private Dictionary<uint, int> WWWWWWVVVVVWVVVVWVWWVVWVWWWWVVWWVWWWVWVWVVWWWWV(List<ChunkSignature> chunks, out int blockSize, out int lastSize) { return new DeltaBuilder { ProgressReporter = er }.IndexChunksByChecksum(chunks, out blockSize, out lastSize); }
}

namespace DeltaCompression
{
    /// <summary>
    /// The names the obfuscated delta code calls, each handing on to the readable member.
    /// </summary>
    internal static partial class ByteArrayComparer
    {
        public static bool VVVVVVWWVWWWWVWWVVWWWWWWWVVVWVVVVVVVVVWWWVWWWWV(byte[] first, byte[] second) { return AreEqual(first, second); }
        public static bool VVVVVWWWWWVWVWVWVVWWVVVWVVVVWWVWVWWVWWVWVWVVWVV(byte[] first, byte[] second) { return AreEqual(first, second); }
        public static bool VVVVWVVWVWVWVWWVVVVVVVWVVWVWWWWVVVWVVWVVVVVWWWW(byte[] first, byte[] second) { return AreEqual(first, second); }
        public static bool VVVWWWVWWVWVVVVVWWVVVWWWVVVWWWWWVVWWWWWVWWVWWVW(byte[] first, byte[] second) { return AreEqual(first, second); }
        public static bool VVWVWVVVVVWVVVWWWWVVVWVWVVWWWWWVVVWVWVVVVWVWVWW(byte[] first, byte[] second) { return AreEqual(first, second); }
        public static bool VVWVWVWVWVWVVWWVVWVWVVWWVVWWVWVWWVVVWWVVVWVWVVW(byte[] first, byte[] second) { return AreEqual(first, second); }
        public static bool VVWWVWVWVWVWVVVWWVWWWVVWVWWWVWWVWVVVWWWVVWWVVWW(byte[] first, byte[] second) { return AreEqual(first, second); }
        public static bool VWVVVVVVWVWVWWVWWVWWWWWWVVWVVWVVWWVVVVVWVWVVWWW(byte[] first, byte[] second) { return AreEqual(first, second); }
        public static bool VWVWWVVWWWWVWWVVWWWWWVVWVVWVWVWWWVWVVWWVVWVVWVV(byte[] first, byte[] second) { return AreEqual(first, second); }
        public static bool WVVVVVVVVWWWWVVWVVWWVWWWWVWVVWVWVVWVVWVVVWVWWWW(byte[] first, byte[] second) { return AreEqual(first, second); }
        public static bool WVWVVVVVWVWWWVVWVWWWWVWVWWVWWWVWWVWWVVVWWVWWWVW(byte[] first, byte[] second) { return AreEqual(first, second); }
        public static bool WVWWVVWWVWWVWWWWVVVVWWWWVVVWWVVWVWWVWWWWVWVVVVW(byte[] first, byte[] second) { return AreEqual(first, second); }
        public static bool WVWWWVWVWVVVVVWWVVWVWWVVWWVWWVVWVWVWWWVVWWWVWVW(byte[] first, byte[] second) { return AreEqual(first, second); }
        public static bool WWVVWVWWWVVWWWWVVWWVWVWVWVVVVVWWWWWVWWWVWVWWWWV(byte[] first, byte[] second) { return AreEqual(first, second); }
        public static bool WWVWWWVVVWVVWWWWWWVWWVVWVWVWVVWWVVWWWWWVVVVWWVV(byte[] first, byte[] second) { return AreEqual(first, second); }
        public static bool WWWWWVWWVVWVVWVWVWVVWWWVWVWWWVWWWVVVVVWVWWWVWVW(byte[] first, byte[] second) { return AreEqual(first, second); }
    }

    internal sealed partial class UpdatingOperationParser
    {
        public static UpdatingOperationParser VWWWWWVWVWVVVWVWVVWVWWWWWVWWWWVVVWWWVWVWVVWVVVW { get { return Instance; } }
        public HashProvider VVWVWWWVVWWWWWVWWVVVVVVVWVVVVVVWVVWWVVVWWVVVVVV(string name) { return Parse(name); }
    }

    internal partial interface HashProvider
    {
        byte[] WVVWWWVVVWVWWWVWWVVWVVWWVWWWWVWWVWVVVVVVWVWVWWV(Stream stream) { return ComputeHash(stream); }
        byte[] WVVWWWVVVWVWWWVWWVVWVVWWVWWWWVWWVWVVVVVVWVWVWWV(byte[] buffer, int offset, int count) { return ComputeHash(buffer, offset, count); }
    }

    internal partial interface IRollingChecksum
    {
        uint VVWWVVVVVWVVWWWWVVVVWWVVWWWVWWWVWWWWVVWWVVVVWVV(byte[] block, int offset, int count) { return Calculate(block, offset, count); }
        uint VVVVVVVWWVWVWVVWVWWVVWWWWWVVWVWWWVWWVVVWWWVWWWW(uint checksum, byte remove, byte add, int chunkSize) { return Rotate(checksum, remove, add, chunkSize); }
    }

    internal partial interface IProgressReporter
    {
        void VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW(string operation, long currentPosition, long total) { ReportProgress(operation, currentPosition, total); }
    }

    internal sealed partial class SignatureReader
    {
        public Signature VVWVVVVWWVVWVVVVVVVVWVVWVWWWWWVWVVVVWWVVWVVVWWW() { return ReadSignature(); }
    }

    internal sealed partial class Signature
    {
        public List<ChunkSignature> VVVWVVWWWWWVVWVWVVVVVVVVWVWVWVWVVWVWVWVWVWWVWVV() { return GetChunks(); }
        public List<ChunkSignature> VVVWVWWVWVWVWVVWVVVWVWWVWVVVVVVVVWWVVWVVVWVVWWW() { return GetChunks(); }
        public HashProvider VWVVVVWWVVWWVVVWVVWVWWVWVVVWWVVVVVWWWVWVVVWWVWW() { return GetHashAlgorithm(); }
        public HashProvider WVVWVWVWWVVWWVVVVVWWVVVWWVVWWWWWWWWVWVVWWVVVVVW() { return GetHashAlgorithm(); }
        public HashProvider VVWWWWWVVVVWVVWVVVVWVVVWWWVVWVWVWVVWVVWVVVVVWWW() { return GetHashAlgorithm(); }
        public HashProvider VVWWWWVWWWWVWWWVVVVWWVVVVWVWVWWWVWWVWWWVWWWWWVW() { return GetHashAlgorithm(); }
        public HashProvider WWWWVVWVWWWWWWWWWWWWWWVWWWVVWWWVWVWVWWWWVWWVWWW() { return GetHashAlgorithm(); }
        public HashProvider VWWVVVWWWVWWWVWWVWWWVWWWVVWVWVVVVVWVVVVWVWVVWVW() { return GetHashAlgorithm(); }
        public IRollingChecksum VVVWWWVVVWVWVWVVWVVWWWWVVWWVVVWVWWWVWWVWVWVWVWW() { return GetRollingChecksumAlgorithm(); }
        public IRollingChecksum WWVVWVVVWVVWWVVVWVVVVVVVVWVVWWWWWWWVVVVVVWWVWVV() { return GetRollingChecksumAlgorithm(); }
    }

    internal sealed partial class ChunkSignature
    {
        public uint VWVWWWWVVWWWWVWVVVVWWVVVWVWVVWWVWWVWVWVWWVWVWVW { get { return RollingChecksum; } }
        public long VWWWVVWVVVWVWVVVWWVWWWVWWVWVWVWWVWVVVVWWVVVWVWV { get { return StartOffset; } }
        public byte[] WWVVVWVVVWWWVVWVVWVVWWVWWWWVVWWWVVWWVWVWWVWVVWV { get { return Hash; } }
        public int WWWWWVWVVVWWWVVWVVWWWWVVVWWVWWVVWWWWVVWWWVVVWVW { get { return Length; } }
    }

    internal sealed partial class DeltaWriter
    {
        public void VVWVVWVVWWWWVVVVWWWVWWVWVVVVVWVWVWWWVWVWWWVWWWW(HashProvider hashAlgorithm, byte[] expectedNewFileHash) { WriteMetadata(hashAlgorithm, expectedNewFileHash); }
        public void VVVWWVVWWWWVWVWWWWVWWWVVVVVVVVVWWVWWVVVVWVWVVVV(DataRange range) { WriteCopyCommand(range); }
        public void WVVVVWWVWVWWVVVVWWVWWWVVVVWVWWWVWWVVVWWWWWVVVWW(Stream source, long offset, long length) { WriteDataCommand(source, offset, length); }
        public void WVVWVWWWWWVVWVWWVWWVWVWWWVWVVVWVVWVVVVVWWVVWVVW() { Finish(); }
    }
}
