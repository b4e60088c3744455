/*
 * Serves the files under a given folder over local HTTP. Each request path is mapped onto that
 * folder, and anything missing gets 404. One background thread answers requests in turn. Requests
 * is locked both when adding and in Count, because tests read it from their own thread while the
 * server writes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Serves a folder's files on 127.0.0.1 for one test, as the patch server would; Requests holds
/// each requested path, and each answer waits Delay milliseconds.
/// </summary>
internal sealed class FolderServer : IDisposable
{
    /// <summary>
    /// Climbs five folders from the test output directory to reach stubs/patch-server/sample.
    /// </summary>
    public static readonly string Sample = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/patch-server/sample"));

    private readonly HttpListener listener = new HttpListener();
    public readonly List<string> Requests = new List<string>();
    public readonly string Url;
    /// <summary>
    /// Read again for every request, so a test can change it while the server runs.
    /// </summary>
    public int Delay;

    public FolderServer(string folder)
    {
        // Binds port 0 to get a free port, then releases it so HttpListener can claim the same
        // one.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(Url);
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (Exception) { return; }
                // Trims the leading slash, because Path.Combine would treat a rooted second part
                // as absolute and drop the folder.
                string path = Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/'));
                lock (Requests) Requests.Add(context.Request.Url.AbsolutePath);
                Thread.Sleep(Delay);
                if (File.Exists(path))
                {
                    byte[] content = File.ReadAllBytes(path);
                    context.Response.ContentLength64 = content.Length;
                    context.Response.OutputStream.Write(content, 0, content.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Counts requests for one exact path, written the way it was recorded: the URL's absolute
    /// path, with its leading slash.
    /// </summary>
    public int Count(string path)
    {
        lock (Requests) return Requests.Count(request => request == path);
    }

    public void Dispose()
    {
        listener.Close();
    }
}
