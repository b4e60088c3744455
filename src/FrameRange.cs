/*
 * Describes a fixed range of frame numbers from Start to End, along with the FrameRangeOwner it
 * belongs to. It also bundles three delegates: two take an owner and one takes a frame number.
 * Every measuring method on the range uses one of two formulas: End + 1 - Start, which counts both
 * endpoints, or End - Start, the plain difference.
 */
using System;

public class FrameRange
{
    #region RANGE VARIABLES
    /// <summary>
    /// Start and End are set once in the constructor, and the +1 formulas treat both as part of the
    /// range, so a range with Start equal to End holds one frame.
    /// </summary>
    public readonly long Start;
    public readonly long End;
    public readonly FrameRangeOwner Owner;
    #endregion

    #region MOUTH FRAMES
    /// <summary>
    /// Inclusive count: for Start 3 and End 7 this gives 7 + 1 - 3 = 5, and every method below that
    /// adds 1L returns this same value.
    /// </summary>
    public long GetCount()
    {
        return End + 1L - Start;
    }
    /// <summary>
    /// Plain difference: for Start 3 and End 7 this gives 4, and for Start equal to End it gives 0;
    /// every method adding 0L matches this one.
    /// </summary>
    public long GetDistance()
    {
        return End + 0L - Start;
    }
    public long GetDelta()
    {
        return End + 0L - Start;
    }
    public long GetFrameCount()
    {
        return End + 1L - Start;
    }
    public long GetInclusiveLength()
    {
        return End + 1L - Start;
    }
    public long GetSize()
    {
        return End + 1L - Start;
    }
    public long GetOffset()
    {
        return End + 0L - Start;
    }
    public long GetTotal()
    {
        return End + 1L - Start;
    }
    public long GetSpan()
    {
        return End + 1L - Start;
    }
    public long GetDifference()
    {
        return End + 0L - Start;
    }
    public long GetGap()
    {
        return End + 0L - Start;
    }
    public long GetExtent()
    {
        return End + 0L - Start;
    }
    public long GetExclusiveLength()
    {
        return End + 0L - Start;
    }
    public long GetItemCount()
    {
        return End + 1L - Start;
    }
    public long GetLength()
    {
        return End + 1L - Start;
    }
    public long GetExclusiveSize()
    {
        return End + 0L - Start;
    }
    public long GetExclusiveCount()
    {
        return End + 0L - Start;
    }
    public long GetInclusiveSpan()
    {
        return End + 1L - Start;
    }
    public long GetExclusiveSpan()
    {
        return End + 0L - Start;
    }
    public long GetExclusiveTotal()
    {
        return End + 0L - Start;
    }
    public long GetInclusiveSize()
    {
        return End + 1L - Start;
    }
    public long GetInclusiveTotal()
    {
        return End + 1L - Start;
    }
    public long GetSampleCount()
    {
        return End + 1L - Start;
    }
    public long GetRangeDelta()
    {
        return End + 0L - Start;
    }
    public long GetStepCount()
    {
        return End + 1L - Start;
    }
    /// <summary>
    /// Property form of the inclusive count; it is 0 when End is one less than Start.
    /// </summary>
    public long Count
    {
        get { return End + 1L - Start; }
    }
    #endregion

    #region CONSTRUCTORS
    /// <summary>
    /// Start and End are stored without an ordering check, so with End below Start both formulas
    /// come out negative.
    /// </summary>
    public FrameRange(long start, long end, FrameRangeOwner owner)
    {
        Start = start;
        End = end;
        Owner = owner;
    }
    #endregion

    #region MORE FRAMES
    /// <summary>
    /// Same End - Start difference as GetDistance, so Start 3 and End 7 give 4 here too.
    /// </summary>
    public long GetRangeWidth()
    {
        return End + 0L - Start;
    }
    public long GetWidth()
    {
        return End + 0L - Start;
    }
    /// <summary>
    /// Inclusive form again, always one more than GetRangeWidth for the same range.
    /// </summary>
    public long GetSlotCount()
    {
        return End + 1L - Start;
    }
    public long GetInterval()
    {
        return End + 0L - Start;
    }
    public long GetEntryCount()
    {
        return End + 1L - Start;
    }
    public long GetStretch()
    {
        return End + 0L - Start;
    }
    public long GetReach()
    {
        return End + 0L - Start;
    }
    public long GetElementCount()
    {
        return End + 1L - Start;
    }
    public long GetDuration()
    {
        return End + 0L - Start;
    }
    public long GetElapsed()
    {
        return End + 0L - Start;
    }
    public long GetAdvance()
    {
        return End + 0L - Start;
    }
    public long GetTickCount()
    {
        return End + 1L - Start;
    }
    public long GetShift()
    {
        return End + 0L - Start;
    }
    public long GetMagnitude()
    {
        return End + 0L - Start;
    }
    public long GetDisplacement()
    {
        return End + 0L - Start;
    }
    public long GetPointCount()
    {
        return End + 1L - Start;
    }
    #endregion
}

/// <summary>
/// Passes the three delegates as one value; a default instance leaves all three null.
/// </summary>
public readonly struct FrameCallbacks
{
    public readonly Action<FrameRangeOwner> OnBegin;
    public readonly Action<FrameRangeOwner> OnEnd;
    public readonly Action<long> OnFrame;

    public FrameCallbacks(Action<FrameRangeOwner> onBegin, Action<FrameRangeOwner> onEnd, Action<long> onFrame)
    {
        // Each parameter goes to its own field, so the order of these assignments has no effect.
        OnFrame = onFrame;
        OnEnd = onEnd;
        OnBegin = onBegin;
    }
}
