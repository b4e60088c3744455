using System.Collections.Generic;
using System.IO;

namespace DeltaCompression
{
    /// <summary>
    /// The signature of a basis file: the hash algorithm and rolling checksum it was made with, and
    /// one ChunkSignature per chunk in file order.
    /// </summary>
    internal sealed class Signature
    {
        private readonly HashProvider hashAlgorithm;
        private readonly IRollingChecksum rollingChecksumAlgorithm;
        private readonly List<ChunkSignature> chunks = new List<ChunkSignature>();

        public Signature(HashProvider hashAlgorithm, IRollingChecksum rollingChecksumAlgorithm)
        {
            this.hashAlgorithm = hashAlgorithm;
            this.rollingChecksumAlgorithm = rollingChecksumAlgorithm;
        }

        public HashProvider GetHashAlgorithm()
        {
            return hashAlgorithm;
        }

        public IRollingChecksum GetRollingChecksumAlgorithm()
        {
            return rollingChecksumAlgorithm;
        }

        public List<ChunkSignature> GetChunks()
        {
            return chunks;
        }
    }

    internal sealed class ChunkSignature
    {
        public long StartOffset { get; set; }
        public int Length { get; set; }
        public byte[] Hash { get; set; }
        public uint RollingChecksum { get; set; }
    }

    internal sealed class SignatureReader
    {
        private readonly BinaryReader reader;

        public SignatureReader(Stream stream)
        {
            reader = new BinaryReader(stream);
        }

        /// <summary>
        /// Reads SignatureHeader, the version byte, the hash algorithm's name and EndOfMetadata,
        /// then one record per chunk up to the end of the stream: its length (UInt16), its rolling
        /// checksum (UInt32) and its hash. Chunks follow each other, so each starts where the one
        /// before ends.
        /// </summary>
        public Signature ReadSignature()
        {
            if (!ByteArrayComparer.AreEqual(reader.ReadBytes(BinaryFormat.SignatureHeader.Length), BinaryFormat.SignatureHeader) || reader.ReadByte() != BinaryFormat.Version)
            {
                throw new CorruptFileFormatException("Not a signature of a supported version");
            }
            HashProvider hashAlgorithm = UpdatingOperationParser.Instance.Parse(reader.ReadString());
            reader.ReadBytes(BinaryFormat.EndOfMetadata.Length);
            Signature signature = new Signature(hashAlgorithm, new PatcherConstants());
            long startOffset = 0L;
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                ChunkSignature chunk = new ChunkSignature { StartOffset = startOffset, Length = reader.ReadUInt16(), RollingChecksum = reader.ReadUInt32() };
                chunk.Hash = reader.ReadBytes(hashAlgorithm.HashSizeInBytes);
                signature.GetChunks().Add(chunk);
                startOffset += chunk.Length;
            }
            return signature;
        }
    }
}
