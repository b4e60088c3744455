/*
 * Orders chunk signatures by rolling checksum and defines the exception raised for a malformed
 * file format.
 */
namespace DeltaCompression
{
    internal sealed class ChunkSignatureChecksumComparer:System.Collections.Generic.IComparer<ChunkSignature>
    {
        public ChunkSignatureChecksumComparer()
        {
        }
        public int Compare(ChunkSignature x, ChunkSignature y)
        {
            // Only the rolling checksum is compared, so two signatures with equal checksums sort
            // as equal whatever else they hold.
            return x.RollingChecksum.CompareTo(y.RollingChecksum);
        }
    }
    internal sealed class CorruptFileFormatException:System.Exception
    {
        public CorruptFileFormatException(string message):base(message)
        {
        }
    }
}
