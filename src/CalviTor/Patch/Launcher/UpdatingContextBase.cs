using System.IO;

namespace CalviTor.Patch.Launcher
{
    /// <summary>
    /// What a delta reader keeps: the delta stream, where progress goes, whether the header has
    /// been read, and what the header holds (the hash algorithm and the new file's hash).
    /// </summary>
    internal abstract class UpdatingContextBase
    {
        protected readonly BinaryReader _reader;
        protected readonly IProgressReporter _progressReporter;
        protected bool _headerRead;
        protected HashProvider _hashAlgorithm;
        protected byte[] _expectedHash;

        protected UpdatingContextBase(Stream delta, IProgressReporter progress)
        {
            _reader = new BinaryReader(delta);
            _progressReporter = progress;
        }
    }
}
