/// <summary>
/// Supplies a rolling checksum to the patcher, together with fixed message, label, path and format
/// strings. Through IRollingChecksum, Calculate folds a window of bytes into 32 bits: a running
/// byte sum in the low half and a sum of those running sums in the high half. Rotate then slides
/// the window one byte from the old value without rescanning. Callers must Calculate over a window
/// of chunkSize bytes first, then pass each leaving and entering byte to Rotate with that same
/// chunkSize. The numbered Checksum and Mix methods repeat the same loop or slide step with other
/// start values, masks and shifts, and the interface does not call them. No method here reads or
/// writes instance state, so every result depends only on the arguments.
/// </summary>
internal sealed class PatcherConstants : PatcherComponent, IRollingChecksum
{
    // The one pair whose Rotate gives what a fresh checksum over the moved window gives.
    uint IRollingChecksum.Calculate(byte[] block, int offset, int count) { return CalculateAdler32(block, offset, count); }
    /// <summary>
    /// Both interface members are explicit implementations, so they can be reached only through an
    /// IRollingChecksum reference. Each forwards unchanged to the public CalculateAdler32 or
    /// RotateAdler32, so editing either public method changes what the interface returns.
    /// </summary>
    uint IRollingChecksum.Rotate(uint checksum, byte remove, byte add, int chunkSize) { return RotateAdler32(checksum, remove, add, chunkSize); }
    /// <summary>
    /// SpecialName only marks the method for tools; it does not change the call. These text methods
    /// each return a C# string literal, and literals are interned, so repeated calls return the
    /// same string instance.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string PendingUpdateMessage() {
        return "Pending update!";
    }
    /// <summary>
    /// Has the shape of RotateAdler32's slide step, but keeps only masked bits and applies no -1.
    /// Shift binds tighter than &amp;, so high is (value &gt;&gt; 2) &amp; 35 and low is value
    /// &amp; 166. Example: value 0, first 1, second 3, factor 2 gives low 2, high 0, result 0
    /// &lt;&lt; 3 | 2 = 2.
    /// </summary>
    public uint Mix01(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 2 & 35u);
        ushort low = (ushort)(value & 166u);
        // low - first + second is computed as an int and cast back to ushort, so going below zero
        // wraps: low 0, first 5, second 0 gives 65531.
        low = (ushort)(low - first + second);
        // Shifting the new high by only 3 makes its bits overlap low's from bit 3 upward, and the
        // OR merges them.
        return (uint)(ushort)(high - factor * first + low) << 3 | low;
    }
    /// <summary>
    /// Runs the CalculateAdler32 loop (low from 1, high from 0) but packs high 17 bits up. For {1,
    /// 2}, low goes 2 then 4 and high goes 2 then 6, so the result is 6 &lt;&lt; 17 | 4 = 786436.
    /// The shift is done in int, so any bit of high pushed past bit 31 is dropped.
    /// </summary>
    public uint Checksum01(byte[] buffer, int offset, int count)
    {
        int low = 1;
        int high = 0;
        // Visits offset through offset + count - 1. A count of 0 skips the loop and returns the
        // start values. A range running past the array end throws IndexOutOfRangeException at the
        // first missing byte.
        for (int index = offset; index < offset + count; index++)
        {
            // Each step casts back to ushort, so both sums wrap at 65536 and the int locals never
            // hold more than 16 bits.
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 17 | low);
    }
    /// <summary>
    /// With a shift of 8, bits 8 to 15 of high land on bits 8 to 15 of low and are ORed in, so
    /// different sum pairs can give the same value. For {1, 2}, it gives 6 &lt;&lt; 8 | 4 = 1540.
    /// </summary>
    public uint Checksum02(byte[] buffer, int offset, int count)
    {
        int low = 1;
        int high = 0;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 8 | low);
    }
    /// <summary>
    /// Starts low at 0, so the byte sum carries no offset. For {1, 2}, low goes 1 then 3 and high
    /// goes 1 then 4, so the result is 4 &lt;&lt; 24 | 3 = 67108867.
    /// </summary>
    public uint Checksum03(byte[] buffer, int offset, int count)
    {
        int low = 0;
        int high = 0;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 24 | low);
    }
    public uint Checksum04(byte[] buffer, int offset, int count)
    {
        int low = 0;
        int high = 0;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 25 | low);
    }
    /// <summary>
    /// No shift is applied, so the slid high and low are ORed into the same 16 bits and the upper
    /// half of the result is always zero.
    /// </summary>
    public uint Mix02(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 12 & 173u);
        ushort low = (ushort)(value & 152u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) | low;
    }
    public uint Mix03(uint value, byte first, byte second, int factor)
    {
        // The masks here are wider than 16 bits, but the ushort casts keep only the low 16 bits of
        // each masked value.
        ushort high = (ushort)(value >> 7 & 4294967274u);
        ushort low = (ushort)(value & 4294967193u);
        low = (ushort)(low - first + second);
        // This step includes RotateAdler32's -1. Shifting the uint by 28 keeps only the lowest 4
        // bits of the slid high.
        return (uint)(ushort)(high - factor * first + low - 1) << 28 | low;
    }
    /// <summary>
    /// Starts high at 1, which adds exactly 1 to the high sum whatever the data. For {1, 2}, low
    /// goes 1 then 3 and high goes 2 then 5, so the result is 5 &lt;&lt; 5 | 3 = 163.
    /// </summary>
    public uint Checksum05(byte[] buffer, int offset, int count)
    {
        int low = 0;
        int high = 1;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 5 | low);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string NewLine() {
        return "\n";
    }
    public uint Mix04(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 21 & 60u);
        ushort low = (ushort)(value & 23u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 7 | low;
    }
    /// <summary>
    /// Declares no parameters and runs only the implicit base PatcherComponent constructor. The
    /// methods below do not depend on anything it sets.
    /// </summary>
    public PatcherConstants()
    {
    }
    /// <summary>
    /// Shifting by 31 keeps only bit 0 of the slid high and moves it to bit 31, so the result is
    /// low with at most the top bit added.
    /// </summary>
    public uint Mix05(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 21 & 140u);
        ushort low = (ushort)(value & 4294967162u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) << 31 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string LauncherSourcePath() {
        // The doubled backslashes are C# escapes. The returned string holds single backslashes and
        // forms an absolute Windows path.
        return "D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Launcher.cs";
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string UpdateLabel() {
        return "Update";
    }
    public uint Mix06(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 16 & 4294967130u);
        ushort low = (ushort)(value & 22u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 3 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string AttributesLabel() {
        return "Attributes";
    }
    /// <summary>
    /// Uses the -1 adjustment and packs high 13 bits up, so bits 3 to 15 of high overlap low's bits
    /// and are ORed with them.
    /// </summary>
    public uint Mix07(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 24 & 4294967199u);
        ushort low = (ushort)(value & 17u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) << 13 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string NoNewVersionMessage() {
        return "Cannot retrieve any new version...";
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string QuoteMark() {
        return "\"";
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string DownloadExLabel() {
        return "DownloadEx";
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string OsPrefix() {
        return "OS: ";
    }
    public uint Mix08(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 25 & 61u);
        ushort low = (ushort)(value & 4294967235u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 7 | low;
    }
    /// <summary>
    /// Like Mix02, it applies no shift, so the returned value never exceeds 65535.
    /// </summary>
    public uint Mix09(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 26 & 4294967272u);
        ushort low = (ushort)(value & 4294967150u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) | low;
    }
    public uint Mix10(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 21 & 4294967195u);
        ushort low = (ushort)(value & 4294967102u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 17 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string OpenVerb() {
        return "open";
    }
    /// <summary>
    /// Uses the same start values as CalculateAdler32 with a shift of 5. For {1, 2}, it gives 6
    /// &lt;&lt; 5 | 4 = 196.
    /// </summary>
    public uint Checksum06(byte[] buffer, int offset, int count)
    {
        int low = 1;
        int high = 0;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 5 | low);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string FixedAttributesFormat() {
        return "Fixed attributes for {0}";
    }
    public uint Mix11(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 14 & 84u);
        ushort low = (ushort)(value & 4294967118u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 19 | low;
    }
    public uint Checksum07(byte[] buffer, int offset, int count)
    {
        int low = 0;
        int high = 0;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 21 | low);
    }
    /// <summary>
    /// Starts high at 1 and shifts by 2. For {1, 2}, low ends at 3 and high at 5, giving 5 &lt;&lt;
    /// 2 | 3 = 23, with the two sums overlapping in bits 2 to 15.
    /// </summary>
    public uint Checksum08(byte[] buffer, int offset, int count)
    {
        int low = 0;
        int high = 1;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 2 | low);
    }
    public uint Mix12(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 13 & 4294967145u);
        // The & and the ushort cast run before the subtraction, so low never exceeds 65535 going
        // into the slide step.
        ushort low = (ushort)(value & 4294967211u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 26 | low;
    }
    public uint Mix13(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 21 & 183u);
        ushort low = (ushort)(value & 4294967183u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) << 26 | low;
    }
    public uint Checksum09(byte[] buffer, int offset, int count)
    {
        int low = 0;
        int high = 1;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 25 | low);
    }
    public uint Checksum10(byte[] buffer, int offset, int count)
    {
        int low = 1;
        int high = 0;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 3 | low);
    }
    public uint Mix14(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 29 & 4294967123u);
        ushort low = (ushort)(value & 4294967294u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) << 3 | low;
    }
    public uint Mix15(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 30 & 113u);
        ushort low = (ushort)(value & 111u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) | low;
    }
    /// <summary>
    /// Starts both sums at 1. For {1, 2}, low goes 2 then 4 and high goes 3 then 7, so the result
    /// is 7 &lt;&lt; 9 | 4 = 3588.
    /// </summary>
    public uint Checksum11(byte[] buffer, int offset, int count)
    {
        int low = 1;
        int high = 1;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 9 | low);
    }
    public uint Checksum12(byte[] buffer, int offset, int count)
    {
        int low = 0;
        int high = 0;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 16 | low);
    }
    /// <summary>
    /// Starts both sums at 1 and shifts high by 31 in int, which keeps only high's lowest bit, in
    /// the sign position. The uint cast reinterprets that bit. For {1, 2}, high ends at 7, which is
    /// odd, so the result is 2147483648 + 4 = 2147483652.
    /// </summary>
    public uint Checksum13(byte[] buffer, int offset, int count)
    {
        int low = 1;
        int high = 1;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 31 | low);
    }
    public uint Mix16(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 29 & 4294967247u);
        ushort low = (ushort)(value & 157u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 4 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string ProcessIncompleteSuffix() {
        return "] process INCOMPLETE: restart is needed! <===";
    }
    public uint Mix17(uint value, byte first, byte second, int factor)
    {
        // value >> 0 is value itself, so high is just value & 72. The slid high is then packed 16
        // bits up, in the same place RotateAdler32 uses.
        ushort high = (ushort)(value >> 0 & 72u);
        ushort low = (ushort)(value & 4294967187u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) << 16 | low;
    }
    public uint Mix18(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 20 & 142u);
        ushort low = (ushort)(value & 4294967106u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 19 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string CannotMoveBackSuffix() {
        return "] cannot be moved back. There is a high chance that the Launcher is now corrupted and you need to re-download it from scratch.";
    }
    public uint Checksum14(byte[] buffer, int offset, int count)
    {
        int low = 0;
        int high = 0;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 9 | low);
    }
    /// <summary>
    /// Names the checksum produced by CalculateAdler32 and RotateAdler32. It is a fixed string, and
    /// nothing else here reads it.
    /// </summary>
    public string AlgorithmName {
        get {
            return "Adler32";
        }
    }
    public uint Mix19(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 4 & 4294967249u);
        ushort low = (ushort)(value & 4294967263u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) << 18 | low;
    }
    public uint Checksum15(byte[] buffer, int offset, int count)
    {
        int low = 1;
        int high = 1;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 9 | low);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string PatcherUpdaterSourcePath() {
        return "D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\PatcherUpdater.cs";
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string UpdateMethodName() {
        return "Update";
    }
    public uint Mix20(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 6 & 184u);
        ushort low = (ushort)(value & 181u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) << 13 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string ClosingQuote() {
        return "\"";
    }
    /// <summary>
    /// Starts high at 1 and packs it 17 bits up. For {1, 2}, low ends at 3 and high at 5, giving 5
    /// &lt;&lt; 17 | 3 = 655363.
    /// </summary>
    public uint Checksum16(byte[] buffer, int offset, int count)
    {
        int low = 0;
        int high = 1;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 17 | low);
    }
    /// <summary>
    /// A shift of 1 makes high and low overlap in almost every bit. For {1, 2}, it gives 6 &lt;&lt;
    /// 1 | 4 = 12 | 4 = 12.
    /// </summary>
    public uint Checksum17(byte[] buffer, int offset, int count)
    {
        int low = 1;
        int high = 0;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 1 | low);
    }
    public uint Checksum18(byte[] buffer, int offset, int count)
    {
        int low = 0;
        int high = 0;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 5 | low);
    }
    public uint Mix21(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 2 & 96u);
        ushort low = (ushort)(value & 4294967218u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 27 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string UpdatingContextSourcePath() {
        return "D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs";
    }
    public uint Checksum19(byte[] buffer, int offset, int count)
    {
        int low = 0;
        int high = 1;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 24 | low);
    }
    public uint Checksum20(byte[] buffer, int offset, int count)
    {
        int low = 1;
        int high = 0;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 9 | low);
    }
    public uint Mix22(uint value, byte first, byte second, int factor)
    {
        // The mask 128 keeps only bit 7 of value >> 8, which is bit 15 of value, so high is either
        // 0 or 128.
        ushort high = (ushort)(value >> 8 & 128u);
        ushort low = (ushort)(value & 4294967263u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 14 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string HashAlgorithmName() {
        return "SHA1";
    }
    /// <summary>
    /// Joins two values with a forward slash through string.Format, so "a" and "b" give "a/b".
    /// Separators are not trimmed, so "a/" and "b" give "a//b".
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string PathFormat() {
        return "{0}/{1}";
    }
    public uint Checksum21(byte[] buffer, int offset, int count)
    {
        int low = 1;
        int high = 0;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 9 | low);
    }
    public uint Mix23(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 1 & 143u);
        ushort low = (ushort)(value & 73u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) << 3 | low;
    }
    /// <summary>
    /// low starts at 1 and adds each byte; high adds each new low. Over n bytes, the first byte
    /// counts n times in high and the last counts once, which lets RotateAdler32 remove a leaving
    /// byte as chunkSize times its value. For {1, 2}, low goes 2 then 4 and high goes 2 then 6,
    /// giving 6 &lt;&lt; 16 | 4 = 393220. An empty range returns 1.
    /// </summary>
    public uint CalculateAdler32(byte[] buffer, int offset, int count)
    {
        int low = 1;
        int high = 0;
        for (int index = offset; index < offset + count; index++)
        {
            // Casting each step to ushort wraps both sums at 65536. RotateAdler32 wraps in the
            // same way, so a rolled value still equals a fresh calculation after overflow.
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        // high is at most 65535, so shifting it by 16 fits in 32 bits and never touches the bits
        // of low.
        return (uint)(high << 16 | low);
    }
    public uint Mix24(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 19 & 14u);
        ushort low = (ushort)(value & 68u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 7 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Apostrophe() {
        return "'";
    }
    public uint Mix25(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 23 & 4294967163u);
        ushort low = (ushort)(value & 4294967138u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) << 6 | low;
    }
    public uint Mix26(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 22 & 149u);
        ushort low = (ushort)(value & 9u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) << 12 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string OpenBracketPrefix() {
        return " [";
    }
    public uint Checksum23(byte[] buffer, int offset, int count)
    {
        int low = 0;
        int high = 1;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 12 | low);
    }
    public uint Mix27(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 19 & 4294967195u);
        ushort low = (ushort)(value & 87u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 6 | low;
    }
    public uint Mix28(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 17 & 37u);
        ushort low = (ushort)(value & 73u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 3 | low;
    }
    /// <summary>
    /// Starts both sums at 1 and shifts high by 25 in int, so only the lowest 7 bits of high
    /// survive, landing in bits 25 to 31.
    /// </summary>
    public uint Checksum24(byte[] buffer, int offset, int count)
    {
        int low = 1;
        int high = 1;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 25 | low);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string BuildingSignaturesMessage() {
        return "Building signatures";
    }
    public uint Mix29(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 28 & 4294967185u);
        ushort low = (ushort)(value & 185u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) << 24 | low;
    }
    /// <summary>
    /// value is the checksum of the old window, first is the byte leaving at the front, second is
    /// the byte entering at the back, and factor is the window length. Trace {1, 2} to {2, 3} with
    /// factor 2: 393220 splits into high 6 and low 4, low becomes 4 - 1 + 3 = 6, and high becomes 6
    /// - 2 + 6 - 1 = 9. The result, 9 &lt;&lt; 16 | 6, equals CalculateAdler32 over {2, 3}.
    /// </summary>
    public uint RotateAdler32(uint value, byte first, byte second, int factor)
    {
        // The 65535 masks pick out exactly the two halves that CalculateAdler32 packed. factor
        // must equal the count used for the first Calculate, or the rolled value drifts from a
        // fresh one.
        ushort high = (ushort)(value >> 16 & 65535u);
        ushort low = (ushort)(value & 65535u);
        low = (ushort)(low - first + second);
        // high loses the leaving byte counted factor times and gains the new low. The -1 removes
        // the start value 1 that the new low carries. factor * first is an int, so a large product
        // wraps along with the rest when cast to ushort.
        return (uint)(ushort)(high - factor * first + low - 1) << 16 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string DownloadRetryMessage() {
        return " failed to download. Retrying...";
    }
    public uint Mix31(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 8 & 4294967294u);
        ushort low = (ushort)(value & 55u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 4 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string BackgroundUpdaterSourcePath() {
        return "D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\BackgroundLauncherUpdater.cs";
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string RemoteUrlPrefix() {
        // Begins with a line feed, so whatever follows starts on a new line.
        return "\nRemote URL => ";
    }
    public uint Mix32(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 15 & 4294967161u);
        ushort low = (ushort)(value & 147u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) << 26 | low;
    }
    /// <summary>
    /// Starts both sums at 1 and shifts by 26, so only the lowest 6 bits of high reach the result.
    /// </summary>
    public uint Checksum25(byte[] buffer, int offset, int count)
    {
        int low = 1;
        int high = 1;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 26 | low);
    }
    public uint Mix33(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 1 & 4294967104u);
        ushort low = (ushort)(value & 147u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 17 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string PatchesFolder() {
        return "Patches";
    }
    public uint Checksum26(byte[] buffer, int offset, int count)
    {
        int low = 0;
        int high = 0;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 21 | low);
    }
    public uint Mix34(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 18 & 37u);
        ushort low = (ushort)(value & 181u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 12 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string EmptyTextA() {
        return "";
    }
    public uint Mix35(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 21 & 197u);
        ushort low = (ushort)(value & 158u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) << 8 | low;
    }
    public uint Checksum27(byte[] buffer, int offset, int count)
    {
        int low = 1;
        int high = 0;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 17 | low);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string ChunkedDownloaderSourcePath() {
        return "D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\IO\\Advanced\\Chunked\\ChunkedDownloader.cs";
    }
    /// <summary>
    /// The mask 25 after &gt;&gt; 8 keeps bits 8, 11 and 12 of value in high. The slid high is then
    /// packed 5 bits up, overlapping low from bit 5.
    /// </summary>
    public uint Mix36(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 8 & 25u);
        ushort low = (ushort)(value & 165u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 5 | low;
    }
    public uint Mix37(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 5 & 34u);
        ushort low = (ushort)(value & 4294967205u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) << 19 | low;
    }
    public uint Mix38(uint value, byte first, byte second, int factor)
    {
        ushort high = (ushort)(value >> 16 & 150u);
        ushort low = (ushort)(value & 4294967228u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low) << 3 | low;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string EmptyTextB() {
        return "";
    }
    public uint Mix39(uint value, byte first, byte second, int factor)
    {
        // Uses the -1 adjustment and packs the slid high 14 bits up, so its bits 14 and 15 overlap
        // low's and bits 18 and above are dropped by the uint shift.
        ushort high = (ushort)(value >> 23 & 4294967226u);
        ushort low = (ushort)(value & 20u);
        low = (ushort)(low - first + second);
        return (uint)(ushort)(high - factor * first + low - 1) << 14 | low;
    }
    /// <summary>
    /// Starts high at 1 and shifts by 7. For {1, 2}, low ends at 3 and high at 5, giving 5 &lt;&lt;
    /// 7 | 3 = 643.
    /// </summary>
    public uint Checksum28(byte[] buffer, int offset, int count)
    {
        int low = 0;
        int high = 1;
        for (int index = offset; index < offset + count; index++)
        {
            low = (ushort)(buffer[index] + low);
            high = (ushort)(high + low);
        }
        return (uint)(high << 7 | low);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string UpdatingContextSourcePathAlt() {
        return "D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs";
    }
}
