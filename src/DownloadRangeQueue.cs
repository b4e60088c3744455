/*
 * Splits each file's size into inclusive byte ranges, queues them and hands them out one at a
 * time, flagging whether a range is the first taken for its file and whether that file has no more
 * ranges pending. Enqueue and Add record a per-file pending count before a range goes onto a
 * ConcurrentQueue. The take methods dequeue a range, mark its file as started and decrement that
 * count. The Dictionary and HashSet are each guarded by a lock on itself, while counts and
 * emptiness are read straight from the concurrent queue without locking.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

public class DownloadRangeQueue
{

    /// <summary>
    /// The take methods return default(Item) when the queue is empty, so check their bool result
    /// before reading Range or the flags.
    /// </summary>
    public readonly struct Item
    {

        /// <summary>
        /// Gets the range being represented.
        /// </summary>
        public readonly ByteRange Range;

        /// <summary>
        /// Gets whether this is the first range taken for its file.
        /// </summary>
        public readonly bool IsFirst;

        /// <summary>
        /// Gets whether no further ranges of its file are pending.
        /// </summary>
        public readonly bool IsLast;

        public Item(ByteRange range, bool isFirst, bool isLast)
        {
            Range = range;
            IsLast = isLast;
            IsFirst = isFirst;
        }

    }


    /// <summary>
    /// Holds ranges in the order they were enqueued and is the only place ranges are stored; the
    /// two collections below hold bookkeeping only.
    /// </summary>
    private readonly ConcurrentQueue<ByteRange> queue;

    /// <summary>
    /// Number of ranges enqueued but not yet taken for each file. Entries are decremented to zero
    /// but never removed, so a file enqueued again after draining counts up from zero.
    /// </summary>
    private readonly Dictionary<DownloadFile, int> pendingCounts = new Dictionary<DownloadFile, int>();
    /// <summary>
    /// Files that have had at least one range taken. It is never cleared, so a file that is
    /// enqueued again later never yields IsFirst a second time.
    /// </summary>
    private readonly HashSet<DownloadFile> startedFiles = new HashSet<DownloadFile>();
    public DownloadRangeQueue()
    {
        queue = new ConcurrentQueue<ByteRange>();
    }
    /// <summary>
    /// Reads the concurrent queue without a lock, so under concurrent takes the value can be stale
    /// as soon as it is returned.
    /// </summary>
    public int Count
    {
        get
        {
            return queue.Count;
        }
    }
    public void Enqueue(ByteRange range)
    {
        // The count is raised before the range becomes visible on the queue. If the order were
        // reversed, a concurrent taker could dequeue the range before its file is counted and
        // report IsLast too early.
        lock (pendingCounts)
        {
            if (pendingCounts.TryGetValue(range.File, out int count))
            {
                pendingCounts[range.File] = count + 1;
            }
            else
            {
                pendingCounts.Add(range.File, 1);
            }
        }

        queue.Enqueue(range);
    }
    /// <summary>
    /// Same bookkeeping and enqueue as Enqueue.
    /// </summary>
    public void Add(ByteRange range)
    {
        lock (pendingCounts)
        {
            if (pendingCounts.TryGetValue(range.File, out int count))
            {
                pendingCounts[range.File] = count + 1;
            }
            else
            {
                pendingCounts.Add(range.File, 1);
            }
        }

        queue.Enqueue(range);
    }
    /// <summary>
    /// Produces the same ranges as Pack, added through Add instead of Enqueue.
    /// </summary>
    public static DownloadRangeQueue PackByCount(List<DownloadFile> files, DownloadSettings settings)
    {
        var result = new DownloadRangeQueue();

        foreach (var file in files)
        {
            var size = file.Info.Size;
            // Example: size 1050 with ChunkCount 4 gives 262, which is kept if it lies between
            // MinChunkSize and MaxChunkSize.
            var chunkSize = size / settings.ChunkCount;
            chunkSize = System.Math.Max(chunkSize, settings.MinChunkSize);
            chunkSize = System.Math.Min(chunkSize, settings.MaxChunkSize);

            var offset = 0L;
            // With chunk 262 and size 1050 this yields 0-261, 262-523, 524-785 and 786-1047, then
            // a clipped 1048-1049, so five ranges rather than four. A size of zero or less yields
            // no ranges.
            while (offset < size)
            {
                var start = offset;
                var end = offset + chunkSize - 1L;
                // End is inclusive, so the last byte of the file is size - 1.
                end = System.Math.Min(size - 1L, end);
                ByteRange range = new ByteRange(start, end, file);
                result.Add(range);

                offset += chunkSize;
            }
        }

        return result;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetSize()
    {
        return queue.Count;
    }
    /// <summary>
    /// Produces the same ranges as Pack.
    /// </summary>
    public static DownloadRangeQueue PackBySegments(List<DownloadFile> files, DownloadSettings settings)
    {
        var result = new DownloadRangeQueue();

        foreach (var file in files)
        {
            var size = file.Info.Size;
            var chunkSize = size / settings.ChunkCount;
            chunkSize = System.Math.Max(chunkSize, settings.MinChunkSize);
            chunkSize = System.Math.Min(chunkSize, settings.MaxChunkSize);

            var offset = 0L;
            while (offset < size)
            {
                var start = offset;
                var end = offset + chunkSize - 1L;
                end = System.Math.Min(size - 1L, end);
                ByteRange range = new ByteRange(start, end, file);
                result.Enqueue(range);

                offset += chunkSize;
            }
        }

        return result;
    }
    /// <summary>
    /// For each file in list order, derives one chunk size clamped to the settings' bounds and
    /// queues consecutive ranges covering the whole file.
    /// </summary>
    public static DownloadRangeQueue Pack(List<DownloadFile> files, DownloadSettings settings)
    {
        var result = new DownloadRangeQueue();

        foreach (var file in files)
        {
            var size = file.Info.Size;
            var chunkSize = size / settings.ChunkCount;
            chunkSize = System.Math.Max(chunkSize, settings.MinChunkSize);
            chunkSize = System.Math.Min(chunkSize, settings.MaxChunkSize);

            var offset = 0L;
            while (offset < size)
            {
                var start = offset;
                var end = offset + chunkSize - 1L;
                end = System.Math.Min(size - 1L, end);
                ByteRange range = new ByteRange(start, end, file);
                result.Enqueue(range);

                offset += chunkSize;
            }
        }

        return result;
    }
    /// <summary>
    /// Each call dequeues one range and derives both flags: IsFirst comes from whether the file was
    /// already in startedFiles, and IsLast from the file's pending count. The two locks are taken
    /// one after the other, never nested.
    /// </summary>
    public bool TryTake(out Item item)
    {
        if (queue.TryDequeue(out ByteRange range))
        {
            var isFirst = false;
            var isLast = false;

            lock (startedFiles)
            {
                if (!startedFiles.Contains(range.File))
                {
                    startedFiles.Add(range.File);
                    isFirst = true;
                }
            }

            lock (pendingCounts)
            {
                if (pendingCounts.ContainsKey(range.File))
                {
                    var count = pendingCounts[range.File];
                    pendingCounts[range.File] = count - 1;
                    // Count is the value before this take. For example, a file with 3 pending
                    // ranges returns IsLast as false, false, then true.
                    if (count <= 1)
                        isLast = true;
                }
                else
                {
                    // A range whose file was never counted is treated as the last one of that
                    // file.
                    isLast = true;
                }
            }

            item = new DownloadRangeQueue.Item(range, isFirst, isLast);

            return true;
        }
        else
        {
            item = default(DownloadRangeQueue.Item);

            return false;
        }
    }
    /// <summary>
    /// Behaves exactly like TryTake, including both flags and the bookkeeping updates.
    /// </summary>
    public bool TryDequeue(out Item item)
    {

        if (queue.TryDequeue(out ByteRange range))
        {
            var isFirst = false;
            var isLast = false;

            lock (startedFiles)
            {
                if (!startedFiles.Contains(range.File))
                {
                    startedFiles.Add(range.File);
                    isFirst = true;
                }
            }

            lock (pendingCounts)
            {
                if (pendingCounts.ContainsKey(range.File))
                {
                    var count = pendingCounts[range.File];
                    pendingCounts[range.File] = count - 1;
                    if (count <= 1)
                        isLast = true;
                }
                else
                {
                    isLast = true;
                }
            }

            item = new DownloadRangeQueue.Item(range, isFirst, isLast);

            return true;
        }
        else
        {
            item = default(DownloadRangeQueue.Item);

            return false;
        }
    }
    /// <summary>
    /// Returns a copy of the queued ranges in dequeue order without removing them or touching the
    /// pending counts.
    /// </summary>
    public ByteRange[] Snapshot()
    {
        return queue.ToArray();
    }
    /// <summary>
    /// Behaves exactly like TryTake.
    /// </summary>
    public bool TryTakeNext(out Item item)
    {

        if (queue.TryDequeue(out ByteRange range))
        {
            var isFirst = false;
            var isLast = false;

            lock (startedFiles)
            {
                if (!startedFiles.Contains(range.File))
                {
                    startedFiles.Add(range.File);
                    isFirst = true;
                }
            }

            lock (pendingCounts)
            {
                if (pendingCounts.ContainsKey(range.File))
                {
                    var count = pendingCounts[range.File];
                    pendingCounts[range.File] = count - 1;
                    if (count <= 1)
                        isLast = true;
                }
                else
                {
                    isLast = true;
                }
            }

            item = new DownloadRangeQueue.Item(range, isFirst, isLast);

            return true;
        }
        else
        {
            item = default(DownloadRangeQueue.Item);

            return false;
        }
    }
    /// <summary>
    /// Same copy as Snapshot.
    /// </summary>
    public ByteRange[] ToArray()
    {
        return queue.ToArray();
    }
    public ByteRange[] GetRanges()
    {
        return queue.ToArray();
    }
    /// <summary>
    /// This getter and the other count getters below all return the current number of queued
    /// ranges. That number includes neither taken ranges nor the per-file pending counts.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int GetCount()
    {
        return queue.Count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetPendingCount()
    {
        return queue.Count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetQueuedCount()
    {
        return queue.Count;
    }

    /// <summary>
    /// True when no ranges are queued, as with IsEmpty and HasNoPending.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsQueueEmpty()
    {
        return queue.IsEmpty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetLength() 
    { 
        return queue.Count; 
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasNoPending() 
    { 
        return queue.IsEmpty; 
    }

    /// <summary>
    /// Reads the queue without locking, like Count.
    /// </summary>
    public bool IsEmpty 
    {
        get { return queue.IsEmpty; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetRemaining() 
    { 
        return queue.Count; 
    }

    /// <summary>
    /// Despite the name, this returns only the ranges still queued, not the number ever enqueued.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int GetTotal() 
    { 
        return queue.Count; 
    }

}
