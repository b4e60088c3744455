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
