namespace Launcher
{
    /// <summary>
    /// How much of a download has arrived so far.
    /// </summary>
    public class DownloadProgress
    {
        public long Size;
        public long DownloadedBytes;

        /// <summary>
        /// Whole percent, 0 while the size is still unknown.
        /// </summary>
        public int DownloadedPercentage
        {
            get { return Size > 0L ? (int)(DownloadedBytes * 100L / Size) : 0; }
        }

        public string ToDisplayString()
        {
            return string.Format("Downloading {0} of {1}", DownloadedBytes.HumanReadableSize(2), Size.HumanReadableSize(2));
        }
    }
}
