namespace DeltaCompression
{
    /// <summary>
    /// A hash algorithm under the name that signatures and deltas record for it.
    /// </summary>
    internal interface HashProvider
    {
        string Name { get; }
        int HashSizeInBytes { get; }
        byte[] ComputeHash(System.IO.Stream stream);
        byte[] ComputeHash(byte[] buffer, int offset, int count);
    }

    /// <summary>
    /// A checksum over a window of bytes that can be moved by one byte without reading the window
    /// again.
    /// </summary>
    internal interface IRollingChecksum
    {
        uint Calculate(byte[] block, int offset, int count);
        uint Rotate(uint checksum, byte remove, byte add, int chunkSize);
    }

    internal interface IProgressReporter
    {
        void ReportProgress(string operation, long currentPosition, long total);
    }

    internal static class ByteArrayComparer
    {
        public static bool AreEqual(byte[] first, byte[] second)
        {
            return System.Linq.Enumerable.SequenceEqual(first, second);
        }
    }

    /// <summary>
    /// Gives the hash algorithm that a signature or a delta names.
    /// </summary>
    internal sealed class UpdatingOperationParser
    {
        public static readonly UpdatingOperationParser Instance = new UpdatingOperationParser();

        public HashProvider Parse(string name)
        {
            System.Security.Cryptography.HashAlgorithm algorithm = System.Security.Cryptography.CryptoConfig.CreateFromName(name) as System.Security.Cryptography.HashAlgorithm;
            if (algorithm == null)
            {
                throw new CorruptFileFormatException("Unsupported hash algorithm: " + name);
            }
            return new CryptoHashProvider(name, algorithm);
        }
    }
}
