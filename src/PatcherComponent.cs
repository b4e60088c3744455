internal abstract class PatcherComponent
{
}

internal abstract class ProgressLoggerBase
{
}

internal abstract class RecordWriterBase
{
}

/// <summary>
/// The records RecordWriter writes: an entry between the signature file's header and its end of
/// metadata, and fields laid out as a chunk of a signature (length, rolling checksum, hash).
/// </summary>
internal static class RecordConstants
{
    public static readonly byte[] Signature = BinaryFormat.SignatureHeader;
    public static readonly byte[] Terminator = BinaryFormat.EndOfMetadata;
}

internal struct SourceEntry
{
    public long Size;
}

internal struct TargetEntry
{
    public long Size;
}

internal struct RecordFields
{
    public ushort First;
    public uint Second;
    public byte[] Third;
}
