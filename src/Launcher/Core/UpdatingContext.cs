using System;
using System.Collections.Generic;
using System.IO;
using Launcher.Core.Client;
using Launcher.Core.Localization;
using Launcher.Game;
using Version = Launcher.Core.Versioning.Version;

namespace Launcher.Core
{
    /// <summary>
    /// What one launcher's update works with: its settings, the local file system, the log, the
    /// messages, the downloader, the installed version and the patches the server offers from it.
    /// </summary>
    public class UpdatingContext
    {
        public const string SettingsOverrideFileName = "settings_override.json";

        public readonly LauncherSettings Settings;
        public readonly DownloaderHelper FileSystem = new DownloaderHelper();
        public readonly Logger Logger;
        public readonly LocalizedMessages LocalizedMessages = new LocalizedMessages();
        public readonly Downloader Downloader;
        public readonly UpdateRunner Runner = new UpdateRunner();
        public Version CurrentVersion = new Version();
        public PatchIndex PatchIndex;
        public List<PatchDefinition> PatchDefinitions = new List<PatchDefinition>();
        public readonly ArchiveSet Archives = new ArchiveSet();
        public readonly ArchiveSet PatchArchives = new ArchiveSet();

        private readonly List<string> dirtyFiles = new List<string>();
        private readonly List<object> dirtyDefinitions = new List<object>();
        private long totalSize;
        private long progressSize;

        public UpdatingContext(LauncherSettings settings)
        {
            Settings = settings;
            Logger = new Logger(settings.GetLogsDirectoryPath());
            Downloader = new Downloader(this);
        }

        /// <summary>
        /// Reads the installed version from the game folder, the patch index from the server, and
        /// the chain of patch definitions that leads from the installed version onwards.
        /// </summary>
        public void Initialize()
        {
            FilePath versionFile = FileSystem.Combine(Settings.GetGamePath(), VersionFile.FileName);
            CurrentVersion = FileSystem.FileExists(versionFile) ? new Version(FileSystem.ReadAllText(versionFile).Trim()) : new Version();

            PatchIndex = new PatchIndex();
            PatchIndex.FromJson(ReadRemoteJson(Settings.GetRemotePatchesIndexUrl()));

            PatchDefinitions = new List<PatchDefinition>();
            Version version = CurrentVersion;
            PatchIndexEntry next;
            while (PatchDefinitions.Count < PatchIndex.Patches.Count && (next = PatchIndex.Patches.Find(patch => patch.From.Equals(version))) != null)
            {
                PatchDefinition definition = new PatchDefinition();
                definition.Parse(ReadRemoteJson(Settings.GetRemotePatchDefinitionUrl(next.From, next.To)));
                PatchDefinitions.Add(definition);
                version = next.To;
            }
            Logger.Info(string.Format("Installed version {0}, {1} patches to apply.", CurrentVersion, PatchDefinitions.Count));
        }

        /// <summary>
        /// Downloads a JSON document from the server through the resumable download.
        /// </summary>
        public JSONNode ReadRemoteJson(string url)
        {
            using (MemoryStream document = new MemoryStream())
            {
                PatcherUpdater download = PatcherUpdater.Create(url, document, null, null);
                try
                {
                    download.ResponseStream.CopyTo(document);
                }
                finally
                {
                    download.Close();
                }
                return JSONNode.Parse(System.Text.Encoding.UTF8.GetString(document.ToArray()));
            }
        }

        public void LogMessage(string message)
        {
            Logger.Info(message);
        }

        public void SetTotalSize(long size)
        {
            totalSize = size;
            progressSize = 0;
        }

        public void AdvanceDownloadedSize(long size)
        {
            System.Threading.Interlocked.Add(ref progressSize, size);
        }

        public void AdvanceProcessedSize(long size)
        {
            System.Threading.Interlocked.Add(ref progressSize, size);
        }

        public void AddProgress(string message, long size)
        {
            LogMessage(message);
            AdvanceProcessedSize(size);
        }

        /// <summary>
        /// The bytes downloaded and processed so far, of the whole update's total.
        /// </summary>
        public DownloadProgress GetProgress()
        {
            return new DownloadProgress { Size = totalSize, DownloadedBytes = Math.Min(System.Threading.Interlocked.Read(ref progressSize), totalSize) };
        }

        public string EncodeVersion(Version version)
        {
            return version.ToString();
        }

        public void RegisterUpdateStep(IUpdater step)
        {
            Runner.Steps.Add(step);
        }

        /// <summary>
        /// Records a replaced file of the launcher itself. In patcher safe mode the server's
        /// safe-mode definition, when it has one, names what to run on restart.
        /// </summary>
        public void MarkDirty(string relativePath, object definition)
        {
            if (Settings.PatcherUpdaterSafeMode)
            {
                try
                {
                    UpdaterSafeModeDefinition safeMode = new UpdaterSafeModeDefinition();
                    safeMode.FromJson(ReadRemoteJson(Settings.GetRemoteUpdaterSafeModeIndexUrl()));
                    definition = safeMode;
                }
                catch (System.Net.WebException e)
                {
                    Logger.Warning("No safe-mode definition on the server: " + e.Message);
                }
            }
            dirtyFiles.Add(relativePath);
            dirtyDefinitions.Add(definition);
        }

        public bool IsDirty(out List<string> files, out List<object> definitions)
        {
            files = dirtyFiles;
            definitions = dirtyDefinitions;
            return dirtyFiles.Count > 0;
        }

        /// <summary>
        /// Hands the settings and the override read from the root's override file, when there is
        /// one, to the action.
        /// </summary>
        public void OverrideSettings<T>(Action<LauncherSettings, T> action) where T : SettingsOverride, new()
        {
            FilePath file = FileSystem.Combine(Settings.RootPath, SettingsOverrideFileName);
            if (!FileSystem.FileExists(file))
            {
                return;
            }
            T settingsOverride = new T();
            settingsOverride.FromJson(JSONNode.Parse(FileSystem.ReadAllText(file)));
            action(Settings, settingsOverride);
        }
    }
}
