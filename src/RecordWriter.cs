/*
 * Writes binary records to a caller-supplied stream through one BinaryWriter that every method
 * shares, so bytes land in the stream in exactly the order the calls are made. It writes two kinds
 * of record. Entry records are framed by RecordConstants.Signature and RecordConstants.Terminator
 * and carry a one-byte flag, a source size and a target size. Field triplets have no framing at
 * all. The WriteEntry methods differ from one another only in whether the flag byte is 1 or 0, and
 * the WriteFields methods all write the same bytes. Field triplets carry no marker, so a reader
 * can place them only by the sequence of calls that wrote them, and callers must keep that order
 * stable.
 */
using System.IO;
using System.Linq;

/// <summary>
/// The class is sealed and keeps its only state in a private field, so every byte reaches the
/// stream through the methods below and the base type has no access to the underlying writer.
/// </summary>
internal sealed class RecordWriter : RecordWriterBase
{
    /// <summary>
    /// Created once in the constructor and shared by all methods. Each call appends at the stream
    /// position left by the previous call, and BinaryWriter writes numeric values little-endian on
    /// every platform.
    /// </summary>
    private readonly BinaryWriter writer;
    /// <summary>
    /// Writes an entry record with flag 1: the signature, the byte 1, the source size, the target
    /// size, then the terminator. Each size is written with the BinaryWriter overload for its
    /// declared type, so its width follows that type. If both sizes are int, a source size of 300
    /// becomes the bytes 2C 01 00 00, and the body between signature and terminator is 1 + 4 + 4 =
    /// 9 bytes.
    /// </summary>
    public void WriteEntry1(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        // The signature goes first, ahead of the flag, so the start of every entry record looks
        // the same in the stream whatever its flag.
        writer.Write(RecordConstants.Signature);
        // The cast selects the single-byte overload. Without it the literal is an int and takes
        // four bytes, which would shift every later field of the record.
        writer.Write((byte)1);
        // The source size comes before the target size. Nothing in the bytes labels which is
        // which, so a reader must consume them in this same order. If otherEntry is null, the
        // exception on the next line comes after the signature, flag and source size are already
        // written, leaving a partial record.
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        // The terminator closes the record. Any extra write between the target size and this call
        // would change the fixed layout a reader expects.
        writer.Write(RecordConstants.Terminator);
    }
    /// <summary>
    /// For the same arguments, produces exactly the same bytes as WriteEntry1.
    /// </summary>
    public void WriteEntry2(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    /// <summary>
    /// Same layout as WriteEntry1 except that the flag byte is 0. For equal sizes the two outputs
    /// differ in exactly one byte, the one right after the signature.
    /// </summary>
    public void WriteEntry3(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        // The zero flag is cast for the same reason as the 1 in WriteEntry1, so it occupies one
        // byte.
        writer.Write((byte)0);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteEntry4(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)0);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    /// <summary>
    /// Writes First, Second and Third back to back with no signature, length or terminator. Each
    /// value takes the width of its own type's BinaryWriter overload. If fields is null, reading
    /// First throws before anything is written, so the stream is left unchanged.
    /// </summary>
    public void WriteFields1(RecordFields fields)
    {
        // The order First, Second, Third is the whole format of a triplet. Swapping two writes of
        // the same type would still produce valid-looking bytes but hand the reader the wrong
        // values.
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields2(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields3(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    /// <summary>
    /// Writes the flag-1 layout, byte-identical to WriteEntry1 for the same arguments.
    /// </summary>
    public void WriteEntry5(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteEntry6(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    /// <summary>
    /// Writes the same unframed triplet as WriteFields1. A reader cannot tell from the bytes which
    /// WriteFields method produced it.
    /// </summary>
    public void WriteFields4(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields5(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields6(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    /// <summary>
    /// Writes the flag-0 layout, matching WriteEntry3 byte for byte.
    /// </summary>
    public void WriteEntry7(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)0);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteEntry8(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)0);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteFields7(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields8(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields9(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteEntry9(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteEntry10(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    /// <summary>
    /// Writes the same triplet bytes as every other WriteFields method. Only its position in the
    /// call sequence distinguishes it in the stream.
    /// </summary>
    public void WriteFields10(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields11(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields12(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields13(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    /// <summary>
    /// Writes the flag-0 layout. A null entry throws after only the signature and the flag byte are
    /// written.
    /// </summary>
    public void WriteEntry11(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)0);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteFields14(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    /// <summary>
    /// Wraps stream in a BinaryWriter that uses its default UTF-8 encoding. A null stream throws
    /// ArgumentNullException and a non-writable one throws ArgumentException, so at construction
    /// the target accepts writes. The class never disposes writer, so closing the stream is left to
    /// the caller.
    /// </summary>
    public RecordWriter(Stream stream)
    {
        this.writer = new BinaryWriter(stream);
    }
    public void WriteFields15(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteEntry12(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)0);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteEntry13(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)0);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteFields16(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    /// <summary>
    /// Writes the flag-1 layout. For sizes of 10 and 20, the output is the signature, 01, the
    /// encoded 10, the encoded 20 and the terminator.
    /// </summary>
    public void WriteEntry14(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteFields17(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteEntry15(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteFields18(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields19(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    /// <summary>
    /// Writes the unframed triplet. Calling it between the parts of an entry record is impossible
    /// from outside, because each WriteEntry method writes its whole record in one call.
    /// </summary>
    public void WriteFields20(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields21(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields22(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields23(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields24(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields25(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    /// <summary>
    /// Writes the flag-0 layout, identical in shape to WriteEntry3.
    /// </summary>
    public void WriteEntry16(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)0);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    /// <summary>
    /// Writes the flag-1 layout, identical in shape to WriteEntry1.
    /// </summary>
    public void WriteEntry17(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteEntry18(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteEntry19(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteFields26(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteEntry20(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteEntry21(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteEntry22(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    /// <summary>
    /// Writes the unframed triplet. Three calls in a row produce nine values with no separator, so
    /// a reader has to know how many triplets to expect.
    /// </summary>
    public void WriteFields27(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields28(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields29(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields30(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    /// <summary>
    /// Writes the flag-0 layout. With int sizes, the record is the signature length plus 9 bytes
    /// plus the terminator length.
    /// </summary>
    public void WriteEntry23(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)0);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteFields31(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteEntry24(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteFields32(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields33(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    public void WriteFields34(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    /// <summary>
    /// Writes the flag-1 layout, with the source size before the target size as in every entry
    /// record.
    /// </summary>
    public void WriteEntry25(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    public void WriteFields35(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
    /// <summary>
    /// Writes the flag-1 layout, byte-identical to WriteEntry1 for equal arguments.
    /// </summary>
    public void WriteEntry26(SourceEntry entry, TargetEntry otherEntry, byte[] data)
    {
        writer.Write(RecordConstants.Signature);
        writer.Write((byte)1);
        writer.Write(entry.Size);
        writer.Write(otherEntry.Size);
        writer.Write(RecordConstants.Terminator);
    }
    /// <summary>
    /// Writes the unframed triplet in the same order as WriteFields1, First then Second then Third.
    /// </summary>
    public void WriteFields36(RecordFields fields)
    {
        writer.Write(fields.First);
        writer.Write(fields.Second);
        writer.Write(fields.Third);
    }
}
