using Launcher.Core.Exceptions;

namespace Launcher.Core
{
    public partial class Updater : IUpdater
    {
        private readonly Config WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW;

        public Updater(Config config)
        {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW = config;
        }

        /// <summary>
        /// Applies the context's patch definitions in order, moving the installed version to each
        /// patch's To and saving it once that patch is applied.
        /// </summary>
        public void Update()
        {
            InitializeTotalProgress();
            foreach (var patch in WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchDefinitions)
            {
                HandlePatch(patch);
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.CurrentVersion = patch.To;
                if (WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.SaveVersion)
                {
                    VersionFile.Save(VersionFileBuilder.Build(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.EncodeVersion(patch.To), WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath()));
                }
            }
        }

        /// <summary>
        /// True when the patch index holds a patch from the installed version.
        /// </summary>
        public bool IsUpdateAvailable()
        {
            return WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchIndex.Patches.Exists(IsPatchNeeded);
        }

        internal void ProcessEntry(PatchDefinition patch, PatchDefinitionEntry entry)
        {
            var gamePath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath();
            var filePath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.Combine(gamePath, entry.RelativePath);
            EnsureInsideBase(gamePath, filePath.FullPath);
            switch (entry.Operation)
            {
                case PatchOperation.Added:
                    AddFile(patch, entry);
                    break;
                case PatchOperation.Deleted:
                    WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(filePath);
                    break;
                case PatchOperation.Updated:
                    PatchFile(patch, entry);
                    break;
                case PatchOperation.ChangedAttributes:
                    ApplyFileDefinition(filePath.FullPath, entry);
                    break;
            }

            // The launcher's own executable was replaced: the launcher must restart to run it.
            if ((entry.Operation == PatchOperation.Added || entry.Operation == PatchOperation.Updated) &&
                string.Equals(entry.RelativePath, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.LauncherExecutableName, System.StringComparison.OrdinalIgnoreCase))
            {
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.MarkDirty(entry.RelativePath, entry);
            }
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.AdvanceProcessedSize(entry.Size);
        }

        private void OnDownloadProgress(long bytes)
        {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.AdvanceDownloadedSize(bytes);
        }

        private void PatchFile(PatchDefinition patch, PatchDefinitionEntry entry)
        {
            var filePath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.Combine(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), entry.RelativePath);
            var backupFile = FilePath.FromString(filePath.ToString() + "ExecutableToRun");
            var patchFile = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.Combine(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), entry.RelativePath + "Fixed metadata for {0}");

            EnsureInsideBase(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), filePath.FullPath);
            EnsureInsideBase(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), patchFile.FullPath);

            try
            {
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.RenameFile(filePath, backupFile);
                DeltaApplier.Apply(backupFile.FullPath, patchFile.FullPath, filePath.FullPath);
                ApplyFileDefinition(filePath.FullPath, entry);
            }
            catch
            {
                // The original comes back from its backup, and the failure goes on to the caller.
                if (WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.FileExists(backupFile))
                {
                    WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(filePath);
                    WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.RenameFile(backupFile, filePath);
                }
                throw;
            }
            finally
            {
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(backupFile);
            }
        }
        
        private static void EnsureInsideBase(string basePath, string fullPath)
        {
            var root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            var target = System.IO.Path.GetFullPath(fullPath);
            if (!target.StartsWith(root, System.StringComparison.OrdinalIgnoreCase))
            {
                throw new PatcherException("The patch entry path points outside of its base folder: " + fullPath);
            }
        }

        private bool IsPatchNeeded(PatchIndexEntry indexEntry)
        {
            return indexEntry.From.Equals(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.CurrentVersion);
        }

        private bool IsPatchFromCurrentVersion(PatchIndexEntry indexEntry)
        {
            return indexEntry.From.Equals(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.CurrentVersion);
        }

        private bool IsPatchFromInstalledVersion(PatchIndexEntry indexEntry)
        {
            return indexEntry.From.Equals(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.CurrentVersion);
        }

        private void InitializeTotalProgress()
        {
            long maxSize = 0;
            foreach (var patch in WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchDefinitions)
            {
                maxSize += patch.TotalSize;
            }

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetTotalSize(maxSize);
        }

        internal void ApplyFileDefinition(string filePath, PatchDefinitionEntry entry)
        {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.SetAttributes(FilePath.FromString(filePath), entry.Attributes);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.SetLastWriteTime(FilePath.FromString(filePath), entry.LastWriting);
        }

        internal void DownloadPatch(PatchDefinition patch)
        {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(FilePath.FromString(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetTempPath()));
            var archivePath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetDownloadedPatchArchivePath(patch.From, patch.To);

            var remainingAttempts = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.PatchDownloadAttempts;
            var downloaded = false;
            do
            {
                try
                {
                    WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Downloader.Download(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetRemotePatchArchiveUrl(patch.From, patch.To), WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetTempPath(), OnDownloadProgress);

                    if (Hashing.GetFileHash(archivePath, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem) == patch.Hash)
                    {
                        downloaded = true;
                        break;
                    }
                }
                catch
                {
                    // Retry
                }

                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(FilePath.FromString(archivePath));
                remainingAttempts--;
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger.Warning("The patch " + patch.From + "_" + patch.To + " failed to download. Retrying...", "D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\Updater.cs", 120L, "DownloadPatch");
            } while (remainingAttempts > 0);

            if (!downloaded)
            {
                throw new PatcherException("The patch " + patch.From + "_" + patch.To + " could not be downloaded.");
            }
        }

        private void AddFile(PatchDefinition patch, PatchDefinitionEntry entry)
        {
            var sourcePath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.Combine(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), entry.RelativePath);
            var destinationPath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.Combine(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), entry.RelativePath);

            EnsureInsideBase(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), sourcePath.FullPath);
            EnsureInsideBase(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), destinationPath.FullPath);

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(destinationPath);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.MoveFile(sourcePath, destinationPath);
            ApplyFileDefinition(destinationPath.FullPath, entry);
        }

        private void HandlePatch(PatchDefinition patch)
        {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDownloadingPatch, patch.From, patch.To));
            DownloadPatch(patch);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDownloadedPatch, patch.From, patch.To));

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDecompressingPatch, patch.From, patch.To));
            DecompressPatch(patch);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDecompressedPatch, patch.From, patch.To));

            foreach (var entry in patch.Entries)
            {
                ProcessEntry(patch, entry);
            }

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteDirectory(FilePath.FromString(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetTempPath()));
        }

        internal void DecompressPatch(PatchDefinition patch)
        {
            var uncompressedPath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(FilePath.FromString(uncompressedPath));
            ZipUtility.ExtractZip(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetDownloadedPatchArchivePath(patch.From, patch.To), null, uncompressedPath);
        }

        internal void ExtractPatch(PatchDefinition patch)
        {
            var uncompressedPath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(FilePath.FromString(uncompressedPath));
            ZipUtility.ExtractZip(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetDownloadedPatchArchivePath(patch.From, patch.To), null, uncompressedPath);
        }
    }
}
