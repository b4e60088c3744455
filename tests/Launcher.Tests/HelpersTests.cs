/*
 * Checks small helpers in isolation. Each test drives a value through a few calls and compares the
 * numbers or text that come out. Step is a minimal Operation that writes to a shared log, so
 * OperationGroup's calls to steps and handlers can be compared as one ordered list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

public class HelpersTests
{
    [Fact]
    public void SpeedMeterAveragesTheLastFiveSamplesAndKeepsThePeak()
    {
        TransferSpeedMeter meter = new TransferSpeedMeter();
        Assert.Equal("0B/s", meter.SpeedText);

        // Sleeps before adding bytes, so the first sample covers a measurable time. 1 MB over
        // about 0.1 s comes to well over 1 MB/s.
        Thread.Sleep(100);
        meter.AddBytes(1024 * 1024);
        meter.Update();
        long first = meter.BytesPerSecond;
        Assert.True(first > 1024 * 1024, first.ToString());
        Assert.Equal(first, meter.PeakBytesPerSecond);
        Assert.EndsWith("MB/s", meter.SpeedText);

        meter.Update();
        // This second sample adds no bytes, and the average over the two samples so far halves:
        // (first + 0) / 2.
        Assert.Equal(first / 2, meter.BytesPerSecond);
        // Four more empty samples push the first one out of the five-sample window, so the average
        // drops to 0 while the peak is kept.
        for (int i = 0; i < 4; i++)
        {
            meter.Update();
        }

        Assert.Equal(0, meter.BytesPerSecond);
        Assert.Equal("0B/s", meter.SpeedText);
        Assert.Equal(first, meter.PeakBytesPerSecond);
        // The peak text is ByteFormatter's two-decimal form followed by "/s".
        Assert.Equal(ByteFormatter.Format(first, 2) + "/s", meter.PeakSpeedText);
    }

    [Fact]
    public void ProgressLoggerWritesTheVersionStepThatFallsOnItsMultiple()
    {
        // Redirects console output and restores it in finally, even if the call throws, so later
        // tests write to the real console.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            // 5 of 18 maps onto 1330, a multiple of 38.
            new ProgressLogger().ReportVersionStep("patch", 5, 18);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("patch.1330", output.ToString());
    }

    /// <summary>
    /// Logs its own run, and names itself through ToString, which is what the group's handlers
    /// print.
    /// </summary>
    private sealed class Step : Operation
    {
        private readonly List<string> log;
        private readonly string name;
        private readonly long cost;

        public Step(List<string> log, string name, long cost)
        {
            this.log = log;
            this.name = name;
            this.cost = cost;
        }

        public void Execute() => log.Add("run " + name);

        public long GetCost() => cost;

        public override string ToString() => name;
    }

    [Fact]
    public void OperationGroupRunsInOrderBetweenItsEvents()
    {
        List<string> log = new List<string>();
        OperationGroup group = new OperationGroup();
        Assert.Equal(0, group.GetTotalCost1());
        group.Add(new Step(log, "a", 3));
        group.Add(new Step(log, "b", 4));
        // The handlers are added after the steps, yet they still fire around every step once
        // Execute runs.
        group.AddStartingHandler1((sender, op) => log.Add("start " + op));
        group.AddFinishedHandler1((sender, op) => log.Add("finish " + op));

        group.Execute();

        // Each step's run sits between its starting and finished events, and the steps run in the
        // order they were added.
        Assert.Equal(new[] { "start a", "run a", "finish a", "start b", "run b", "finish b" }, log);
        // The total is the sum of the step costs: 3 + 4 = 7.
        Assert.Equal(7, group.GetTotalCost1());
    }

    [Fact]
    public void FrameRangeCountsInclusiveAndExclusive()
    {
        // From 10 to 14 is five frames counted inclusively, while the distance between the two
        // ends is 4.
        FrameRange range = new FrameRange(10, 14, null);

        Assert.Equal(5, range.Count);
        Assert.Equal(5, range.GetCount());
        Assert.Equal(4, range.GetDistance());
    }

    [Fact]
    public void SmallValueTypesCopyTheirFields()
    {
        FileBrowser.FileEntry entry = new FileBrowser.FileEntry
        {
            Name = "a.txt", Size = 3, LastWriteTime = new DateTime(2020, 1, 2), Attributes = FileAttributes.ReadOnly
        };
        // The copy constructor gives an independent entry: renaming the copy leaves the original's
        // name unchanged.
        FileBrowser.FileEntry copy = new FileBrowser.FileEntry(entry);
        copy.Name = "b.txt";
        Assert.Equal("a.txt", entry.Name);
        Assert.Equal((3L, new DateTime(2020, 1, 2), FileAttributes.ReadOnly), (copy.Size, copy.LastWriteTime, copy.Attributes));

        // Converting a plain string gives a NamedValue whose name and value are both that string.
        NamedValue named = "text";
        Assert.Equal(("text", "text"), (named.Name, named.Value));

        LongPair pair = new LongPair(1, 2);
        // Assignment copies the struct, so changing other leaves pair at 1 and 2.
        LongPair other = pair;
        other.First = 5;
        Assert.Equal((1L, 2L), (pair.First, pair.Second));
    }
}
