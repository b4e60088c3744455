/*
 * Measures transfer speed. AddBytes accumulates byte counts atomically from any thread, and each
 * Update call drains them into a bytes-per-second sample over the time since the previous Update,
 * then averages the latest samples. The average and the highest average seen so far are exposed as
 * numbers and as formatted text.
 */
using System;
using System.Collections.Generic;
using System.Threading;


public class TransferSpeedMeter : TransferSpeedMeterBase
{
	private DateTime lastUpdateTime = DateTime.UtcNow;

	/// <summary>
	/// Holds at most SampleCount recent rates, oldest first.
	/// </summary>
	private Queue<long> speedSamples;

	private long averageBytesPerSecond;
	/// <summary>
	/// Only raised by Update; Reset leaves it unchanged.
	/// </summary>
	private long peakBytesPerSecond;
	private long pendingBytes;

	private const int SampleCount = 5;

	public TransferSpeedMeter()
	{
		speedSamples = new Queue<long>(SampleCount);
	}

    public virtual string SpeedText
    {
        get
        {
            return ByteFormatter.Format(averageBytesPerSecond, 2) + "/s";
        }
    }

    public virtual string PeakSpeedText
    {
        get
        {
            return ByteFormatter.Format(peakBytesPerSecond, 2) + "/s";
        }
    }

    public long BytesPerSecond
    {
        get
        {
            return averageBytesPerSecond;
        }
    }

    public long PeakBytesPerSecond
    {
        get
        {
            return peakBytesPerSecond;
        }
    }

    public void AddBytes(long bytes)
    {
        // Atomic, so other threads can add while Update drains the count.
        Interlocked.Add(ref pendingBytes, bytes);
    }

    public void Reset()
    {
        averageBytesPerSecond = 0;
        lastUpdateTime = DateTime.UtcNow;
    }

    public void Update()
    {
        // Reads and zeroes in one step, so bytes added concurrently count toward the next
        // interval.
        long bytes = Interlocked.Exchange(ref pendingBytes, 0);
        if (speedSamples.Count >= SampleCount)
        {
            speedSamples.Dequeue();
        }

        // For example, 1000 bytes over 0.5 seconds gives a sample of 2000.
        speedSamples.Enqueue((long)(bytes / (DateTime.UtcNow - lastUpdateTime).TotalSeconds));

        long sum = 0;
        foreach (var i in speedSamples)
        {
            sum += i;
        }

        // The queue holds at least one sample after the enqueue above, so the count is never zero
        // here.
        averageBytesPerSecond = sum / speedSamples.Count;

        if (averageBytesPerSecond > peakBytesPerSecond)
        {
            peakBytesPerSecond = averageBytesPerSecond;
        }

        lastUpdateTime = DateTime.UtcNow;
    }
}
