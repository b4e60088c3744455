/// <summary>
/// Exposes a .NET HashAlgorithm under a given name, forwarding both hashing overloads to that one
/// algorithm instance and reporting its digest size in bytes.
/// </summary>
internal sealed class CryptoHashProvider : HashProvider {
    private string name;
    private readonly System.Security.Cryptography.HashAlgorithm algorithm;
    public CryptoHashProvider
        (
            string name
            , System.Security.Cryptography.HashAlgorithm algorithm
        )
    {
        Name = name;
        this.algorithm = algorithm;
    }
    public int HashSizeInBytes
    {
        get
        {
            // HashSize is in bits, so a 256-bit digest gives 32 bytes.
            return this.algorithm.HashSize / 8;
        }
    }
    public string Name
        {
        get
        {
            return this.name;
        }

        // Private, so the name is set only by the constructor.
        private set
        {
            this.name = value;
        }
    }
    public byte[] ComputeHash
        (
            System.IO.Stream stream
        )
    {
        return this.algorithm.ComputeHash(stream);
    }
    public byte[] ComputeHash
        (
            byte[] buffer,
            int offset,
            int count
        )
    {
        // Hashes only the count bytes starting at offset, not the whole buffer.
        return this.algorithm.ComputeHash(buffer, offset, count);
    }
}
