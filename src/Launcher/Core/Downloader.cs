using System;
using System.IO;

namespace Launcher.Core
{
    /// <summary>
    /// Downloads the server's files into local folders through the resumable download, counting
    /// the bytes for the update's progress and the transfer speed.
    /// </summary>
    public class Downloader
    {
        public readonly TransferSpeedMeter Metrics = new TransferSpeedMeter();

        /// <summary>
        /// Raised when a download ends, with the update's progress so far.
        /// </summary>
        public event Action<DownloadProgress> DownloadComplete;

        private readonly UpdatingContext context;
        private volatile bool canceled;

        public Downloader(UpdatingContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Writes the URL's file into the folder under its own name; a part already there is
        /// continued where the server allows it.
        /// </summary>
        public void Download(string url, string folder, Action<long> progress)
        {
            canceled = false;
            FilePath file = context.FileSystem.Combine(folder, Path.GetFileName(new Uri(url).LocalPath));
            using (Stream stream = context.FileSystem.OpenFile(file))
            {
                PatcherUpdater download = PatcherUpdater.Create(url, stream, null, null);
                try
                {
                    stream.SetLength(download.Offset);
                    stream.Seek(0, SeekOrigin.End);
                    byte[] buffer = new byte[81920];
                    int read;
                    while (!canceled && (read = download.ResponseStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        stream.Write(buffer, 0, read);
                        Metrics.AddBytes(read);
                        progress?.Invoke(read);
                    }
                }
                finally
                {
                    download.Close();
                }
            }
            DownloadComplete?.Invoke(context.GetProgress());
        }

        /// <summary>
        /// Stops the download under way; what it wrote stays for the next one to continue.
        /// </summary>
        public void Cancel()
        {
            canceled = true;
        }
    }
}
