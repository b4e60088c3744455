/*
 * Holds the constants that frame signature and delta streams: two command bytes, a format version,
 * and ASCII byte sequences for the headers and the metadata terminator.
 */
namespace DeltaCompression
{
public sealed class BinaryFormat
{
    public const byte CopyCommand = 96;
    public const byte DataCommand = 128;
    public const byte Version = 1;
    public static readonly System.Byte[] SignatureHeader = System.Text.Encoding.ASCII.GetBytes("OCTOSIG");
    public static readonly System.Byte[] DeltaHeader = System.Text.Encoding.ASCII.GetBytes("OCTODELTA");
    public static readonly System.Byte[] EndOfMetadata = System.Text.Encoding.ASCII.GetBytes(">>>");
}
}
