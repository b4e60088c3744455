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
        protected readonly IProgressReporter _context;
        protected bool _headerRead;
        protected HashProvider _backupOperation;
        protected byte[] _backupVersion;

        protected UpdatingContextBase(Stream delta, IProgressReporter context)
        {
            _reader = new BinaryReader(delta);
            _context = context;
        }
    }
}
