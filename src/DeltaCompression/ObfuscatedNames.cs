using System.Collections.Generic;
using System.IO;

/// <summary>
/// What a delta reader keeps: the delta stream, where progress goes, whether the header has been
/// read, the new file's hash and the hash algorithm.
/// </summary>
internal abstract class DeltaReaderBase
{
    protected readonly BinaryReader _reader;
    protected readonly IProgressReporter _progressReporter;
    protected bool _headerRead;
    protected byte[] _expectedHash;
    protected HashProvider _hashAlgorithm;

    protected DeltaReaderBase(Stream delta, IProgressReporter progress)
    {
        _reader = new BinaryReader(delta);
        _progressReporter = progress;
    }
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
