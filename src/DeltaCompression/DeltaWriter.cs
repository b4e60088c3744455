using System.IO;

namespace DeltaCompression
{
    internal sealed class DataRange
    {
        public DataRange(long startOffset, long length)
        {
            StartOffset = startOffset;
            Length = length;
        }

        public long StartOffset { get; }
        public long Length { get; }

        /// <summary>
        /// Writes this range of source to target at target's current position.
        /// </summary>
        public void Copy(Stream source, Stream target)
        {
            byte[] buffer = new byte[81920];
            source.Seek(StartOffset, SeekOrigin.Begin);
            for (long left = Length; left > 0L; left -= buffer.Length)
            {
                int count = (int)System.Math.Min(left, buffer.Length);
                source.ReadExactly(buffer, 0, count);
                target.Write(buffer, 0, count);
            }
        }
    }

    /// <summary>
    /// Writes a delta: DeltaHeader, the version byte, the hash algorithm's name, the new file's
    /// hash (Int32 length, then its bytes) and EndOfMetadata, then the commands. A copy command is
    /// CopyCommand, the offset and the length in the basis file (Int64 each); a data command is
    /// DataCommand, the length (Int64) and the bytes.
    /// </summary>
    internal sealed class DeltaWriter
    {
        private readonly BinaryWriter writer;

        public DeltaWriter(Stream stream)
        {
            writer = new BinaryWriter(stream);
        }

        public void WriteMetadata(HashProvider hashAlgorithm, byte[] expectedNewFileHash)
        {
            writer.Write(BinaryFormat.DeltaHeader);
            writer.Write(BinaryFormat.Version);
            writer.Write(hashAlgorithm.Name);
            writer.Write(expectedNewFileHash.Length);
            writer.Write(expectedNewFileHash);
            writer.Write(BinaryFormat.EndOfMetadata);
        }

        public void WriteCopyCommand(DataRange range)
        {
            writer.Write(BinaryFormat.CopyCommand);
            writer.Write(range.StartOffset);
            writer.Write(range.Length);
        }

        /// <summary>
        /// Writes length bytes of source from offset, and leaves source where it was.
        /// </summary>
        public void WriteDataCommand(Stream source, long offset, long length)
        {
            writer.Write(BinaryFormat.DataCommand);
            writer.Write(length);
            writer.Flush();
            long position = source.Position;
            new DataRange(offset, length).Copy(source, writer.BaseStream);
            source.Position = position;
        }

        public void Finish()
        {
            writer.Flush();
        }
    }
}
