using System;
using System.IO;
using DeltaCompression;

namespace Launcher.Core
{
    /// <summary>
    /// The hash the server's definitions state for a file: MD5, as lower-case hex.
    /// </summary>
    public static partial class Hashing
    {
        public static string GetFileHash(string path, DownloaderHelper fileSystem)
        {
            using (Stream stream = fileSystem.OpenFile(FilePath.FromString(path), FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return Convert.ToHexStringLower(UpdatingOperationParser.Instance.Parse("MD5").ComputeHash(stream));
            }
        }
    }
}
