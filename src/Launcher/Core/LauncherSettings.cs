/*
 * Holds the launcher's settings as public fields and turns them into local paths and server URLs.
 * Every local path starts from RootPath, and the temporary folder under it holds downloaded and
 * unpacked patches. Every server URL passes through GetRemoteUrl. Patch files are named from a
 * from/to pair of versions, so the archive path, archive URL and definition URL for one pair share
 * the same from_to stem.
 */
using System.IO;
using Launcher.Launcher.Scripts;
using Version = Launcher.Core.Versioning.Version;

namespace Launcher.Core
{
    /// <summary>
    /// Where the launcher works: the root it sits in (the game's folder), the server it asks, and
    /// the paths and URLs made from them.
    /// </summary>
    public class LauncherSettings
    {
        public string RootPath;
        public string RemoteUrl;
        public string LauncherExecutableName;
        public bool DebugMode;
        public bool PatcherUpdaterSafeMode;
        public int PatchDownloadAttempts = 3;
        public bool SaveVersion = true;

        public string GetGamePath()
        {
            return RootPath;
        }

        public string GetTempPath()
        {
            // Path.Combine throws on a null part, and when its second part is rooted it returns
            // that part alone.
            return Path.Combine(RootPath, LauncherData.CacheFolder);
        }

        public string GetLogsDirectoryPath()
        {
            return Path.Combine(RootPath, "Logs");
        }

        public string GetDownloadedPatchArchivePath(Version from, Version to)
        {
            return Path.Combine(GetTempPath(), GetPatchName(from, to) + ".zip");
        }

        public string GetUncompressedPatchArchivePath(Version from, Version to)
        {
            // This uses the same from_to text as GetPatchName plus a suffix, with no extension, so
            // it sits beside the .zip in the temporary folder.
            return Path.Combine(GetTempPath(), string.Format("{0}_{1}_uncompressed", from, to));
        }

        public string GetRemotePatchArchiveUrl(Version from, Version to)
        {
            return GetRemoteUrl(GetPatchName(from, to) + ".zip");
        }

        public string GetRemotePatchDefinitionUrl(Version from, Version to)
        {
            return GetRemoteUrl(GetPatchName(from, to) + ".json");
        }

        public string GetRemotePatchesIndexUrl()
        {
            return GetRemoteUrl("index.json");
        }

        public string GetRemoteUpdaterIndexUrl()
        {
            return GetRemoteUrl("updater.json");
        }

        public string GetRemoteUpdaterSafeModeIndexUrl()
        {
            return GetRemoteUrl("updater_safemode.json");
        }

        private static string GetPatchName(Version from, Version to)
        {
            return string.Format("{0}_{1}", from, to);
        }

        private string GetRemoteUrl(string fileName)
        {
            // Trailing slashes are trimmed first, so "files/", "files//" and "files" all give
            // "files/index.json". A null RemoteUrl throws NullReferenceException.
            return RemoteUrl.TrimEnd('/') + "/" + fileName;
        }
    }
}
