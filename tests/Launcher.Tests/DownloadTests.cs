/*
 * Tests PatcherUpdater.Create against a local HttpListener that serves a fixed body, and tests how
 * DownloadRangeQueue's packers cut files into byte ranges. The nested Server records every
 * request's Range header, so a test can check what Create asked for. An empty destination sends no
 * header, and a partly filled one asks "bytes=N-", where N is the destination's length. ReadAll
 * drains and closes each download before the next assertion. Take turns each dequeued range into a
 * "name start-end first last" string, so queue order and flags compare as plain text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>
/// Runs alone: the blocking HTTP calls hold pool threads that other tests' timers need.
/// </summary>
[CollectionDefinition("Downloads", DisableParallelization = true)]
[Collection("Downloads")]
public class DownloadTests
{
    /// <summary>
    /// Twenty ASCII bytes. The range tests cut this body at 10 and at 7, so each offset and each
    /// remaining length can be checked against a known total.
    /// </summary>
    private static readonly byte[] Content = Encoding.ASCII.GetBytes("0123456789abcdefghij");

    /// <summary>
    /// Binds to port 0 so the OS picks a free loopback port, reads the port number, then releases
    /// it so HttpListener can claim it. The refused-connection case reuses such a released port,
    /// where nothing listens.
    /// </summary>
    private static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// Serves Content on 127.0.0.1; honourRange false answers 200 with the whole file, failures
    /// answers 503 to the first requests. Ranges holds each request's Range header.
    /// </summary>
    private sealed class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly List<string> Ranges = new List<string>();
        public readonly string Url;

        /// <summary>
        /// Starts the listener before the thread, so the first GetContext has something to wait on.
        /// The background thread answers requests one at a time until Dispose closes the listener.
        /// </summary>
        public Server(bool honourRange = true, int failures = 0)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + FreePort() + "/");
            Url = listener.Prefixes.Single() + "file.bin";
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // Closing the listener makes GetContext throw, and returning here ends the
                    // thread without an unhandled error.
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    string range = context.Request.Headers["Range"];
                    Ranges.Add(range);
                    // Takes N from "bytes=N-" by skipping the six-character "bytes=" prefix and
                    // trimming the dash: "bytes=10-" gives 10. With honourRange false the header
                    // is still recorded, but every reply starts at byte 0.
                    int from = range != null && honourRange ? int.Parse(range.Substring(6).TrimEnd('-')) : 0;
                    // Ranges.Count already includes this request. With failures 2, the first two
                    // requests get 503 and the third is served.
                    if (Ranges.Count <= failures)
                        context.Response.StatusCode = 503;
                    else if (from > 0)
                    {
                        // A nonzero start answers 206 with a header such as "bytes 10-19/20". A
                        // zero start keeps the default 200.
                        context.Response.StatusCode = 206;
                        context.Response.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", from, Content.Length - 1, Content.Length));
                    }
                    // A 503 carries no body. Otherwise the length is what remains after from, for
                    // example 20 - 10 = 10, and the Write below sends exactly that slice.
                    context.Response.ContentLength64 = context.Response.StatusCode == 503 ? 0 : Content.Length - from;
                    context.Response.OutputStream.Write(Content, from, (int)context.Response.ContentLength64);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>
    /// Copies everything the response stream yields into memory, then closes the download, so the
    /// returned bytes can be compared with Content.
    /// </summary>
    private static byte[] ReadAll(PatcherUpdater download)
    {
        MemoryStream rest = new MemoryStream();
        download.ResponseStream.CopyTo(rest);
        download.Close();
        return rest.ToArray();
    }

    [Fact]
    public void EmptyDestinationGetsTheWholeFileAndAPartOneGetsTheRest()
    {
        using Server server = new Server();
        // A new, empty destination means no Range header is sent, so the whole body comes back at
        // offset 0.
        PatcherUpdater whole = PatcherUpdater.Create(server.Url, new MemoryStream(), null, null);
        Assert.Equal(0, whole.Offset);
        Assert.Equal(Content.Length, whole.ContentLength);
        Assert.Equal(Content, ReadAll(whole));

        // Exactly half is written, so the rest is as long as the part already held.
        MemoryStream destination = new MemoryStream();
        destination.Write(Content, 0, 10);
        PatcherUpdater rest = PatcherUpdater.Create(server.Url, destination, null, null);
        Assert.Equal(HttpStatusCode.PartialContent, rest.Response.StatusCode);
        Assert.Equal(10, rest.Offset);
        Assert.Equal(10, rest.ContentLength);
        Assert.Equal(Content.Skip(10).ToArray(), ReadAll(rest));
        // The first request carried no header. The second asked from the destination's length, 10.
        Assert.Equal(new string[] { null, "bytes=10-" }, server.Ranges);
    }

    [Fact]
    public void ServerIgnoringTheRangeRestartsAtZero()
    {
        using Server server = new Server(honourRange: false);
        MemoryStream destination = new MemoryStream();
        destination.Write(Content, 0, 7);
        PatcherUpdater download = PatcherUpdater.Create(server.Url, destination, null, null);
        // The request still asks from 7, the destination's length. The 200 reply then leaves
        // Offset at 0, rewinds the destination to 0 and delivers all 20 bytes.
        Assert.Equal("bytes=7-", server.Ranges.Single());
        Assert.Equal(0, download.Offset);
        Assert.Equal(0, destination.Position);
        Assert.Equal(Content.Length, download.ContentLength);
        Assert.Equal(Content, ReadAll(download));
    }

    [Fact]
    public void FailuresAreRetriedThreeTimesThenThrown()
    {
        // Two 503s followed by a success: Create returns the full body on its third request.
        using (Server flaky = new Server(failures: 2))
        {
            Assert.Equal(Content, ReadAll(PatcherUpdater.Create(flaky.Url, new MemoryStream(), null, null)));
            Assert.Equal(3, flaky.Ranges.Count);
        }

        using (Server down = new Server(failures: 3))
        {
            // Three 503s use up every attempt, so Create throws WebException after exactly three
            // requests.
            Assert.Throws<WebException>(() => PatcherUpdater.Create(down.Url, new MemoryStream(), null, null));
            Assert.Equal(3, down.Ranges.Count);
        }

        // A port just released by FreePort has no listener, so the connection is refused and
        // Create throws WebException.
        string refused = "http://127.0.0.1:" + FreePort() + "/file.bin";
        Assert.Throws<WebException>(() => PatcherUpdater.Create(refused, new MemoryStream(), null, null));
        Assert.Throws<ArgumentException>(() => PatcherUpdater.Create(null, new MemoryStream(), null, null));
    }

    /// <summary>
    /// Builds a DownloadFile whose entry carries only a name and a size, which is all the packers
    /// read in these tests.
    /// </summary>
    private static DownloadFile File(string name, long size)
    {
        return new DownloadFile { Name = name, Info = new FileBrowser.FileEntry { Size = size } };
    }

    /// <summary>
    /// Has the same shape as TryDequeue, TryTake and TryTakeNext, so Take can drain a queue through
    /// any of them.
    /// </summary>
    private delegate bool Taker(out DownloadRangeQueue.Item item);

    private static List<string> Take(DownloadRangeQueue queue, Func<DownloadRangeQueue, Taker> taker = null)
    {
        List<string> taken = new List<string>();
        // Defaults to TryDequeue. Otherwise the callback picks which take method of the same queue
        // to bind.
        Taker take = taker == null ? queue.TryDequeue : taker(queue);
        DownloadRangeQueue.Item item;
        while (take(out item))
            taken.Add(string.Format("{0} {1}-{2}{3}{4}", item.Range.File.Name, item.Range.Start, item.Range.End,
                item.IsFirst ? " first" : "", item.IsLast ? " last" : ""));
        return taken;
    }

    [Fact]
    public void PackersCutFilesIntoRangesFlaggedFirstAndLast()
    {
        // The zero-size file yields no ranges. For "a" (10 bytes) with ChunkCount 3, the chunk is
        // 10 / 3 = 3, leaving a 1-byte tail. For "b" (2 bytes), 2 / 3 is 0, which the minimum
        // raises to 1.
        List<DownloadFile> files = new List<DownloadFile> { File("a", 10), File("empty", 0), File("b", 2) };
        DownloadSettings settings = new DownloadSettings { ChunkCount = 3, MinChunkSize = 1, MaxChunkSize = 100 };
        // Ranges are inclusive at both ends. Each file's first range is flagged first and its last
        // range is flagged last.
        string[] expected = { "a 0-2 first", "a 3-5", "a 6-8", "a 9-9 last", "b 0-0 first", "b 1-1 last" };
        // All three packers must give the same order, and so must all three take methods below.
        Assert.Equal(expected, Take(DownloadRangeQueue.Pack(files, settings)));
        Assert.Equal(expected, Take(DownloadRangeQueue.PackByCount(files, settings)));
        Assert.Equal(expected, Take(DownloadRangeQueue.PackBySegments(files, settings)));
        Assert.Equal(expected, Take(DownloadRangeQueue.Pack(files, settings), queue => queue.TryTake));
        Assert.Equal(expected, Take(DownloadRangeQueue.Pack(files, settings), queue => queue.TryTakeNext));

        // The minimum raises the chunk, the maximum caps it and wins over a larger minimum.
        Assert.Equal(new[] { "a 0-4 first", "a 5-9 last" }, Take(DownloadRangeQueue.Pack(files.Take(1).ToList(),
            new DownloadSettings { ChunkCount = 10, MinChunkSize = 5, MaxChunkSize = 100 })));
        // ChunkCount 10 on 10 bytes gives 1, which the minimum raises to 5: two ranges. Here
        // ChunkCount 1 asks for 10 and the minimum 8 allows it, but the maximum 4 caps it: 4, 4,
        // then 2.
        Assert.Equal(new[] { "a 0-3 first", "a 4-7", "a 8-9 last" }, Take(DownloadRangeQueue.Pack(files.Take(1).ToList(),
            new DownloadSettings { ChunkCount = 1, MinChunkSize = 8, MaxChunkSize = 4 })));
    }
}
