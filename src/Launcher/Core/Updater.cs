using Launcher.Core.Exceptions;

namespace Launcher.Core
{
    public partial class Updater : IUpdater
    {
        public Updater(Config config)
        {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW = config;
        }

        private void PatchFile(PatchDefinition patch, PatchDefinitionEntry entry)
        {
            var filePath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetFileSystem().CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), entry.RelativePath);
            var backupFile = FilePath.FromString(filePath.ToString() + "ExecutableToRun");
            var patchFile = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetPatchFileSystem().CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), entry.RelativePath + "Fixed metadata for {0}");

            EnsureInsideBase(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), filePath.FullPath);
            EnsureInsideBase(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), patchFile.FullPath);

            try
            {
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetFileSystem().RenameFile(filePath, backupFile);
                DeltaApplier.Apply(backupFile.FullPath, patchFile.FullPath, filePath.FullPath);
                EnsureDefinition(filePath.FullPath, entry);
            }
            catch
            {
                // ignored
            }
            finally
            {
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ResolveFileSystem().DeleteFile(backupFile);
            }
        }
        
        private static void EnsureInsideBase(string basePath, string fullPath)
        {
            var root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            var target = System.IO.Path.GetFullPath(fullPath);
            if (!target.StartsWith(root, System.StringComparison.OrdinalIgnoreCase))
            {
                throw new PatcherException();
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
            return indexEntry.From.Equals(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetCurrentVersion());
        }

        private void InitializeTotalProgress()
        {
            long maxSize = 0;
            foreach (var patch in WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchDefinitions)
            {
                maxSize += patch.TotalSize;
            }

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.InitializeProgress(maxSize);
        }

        private void ApplyFileDefinition(string filePath, PatchDefinitionEntry entry)
        {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.SetFileAttributes(FilePath.Parse(filePath), entry.Attributes);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetFileSystem().SetFileLastWriteTime(FilePath.Wrap(filePath), entry.LastWriting);
        }

        private void DownloadPatch(PatchDefinition patch)
        {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(FilePath.Create(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetTempPath()));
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

                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(FilePath.Create(archivePath));
                remainingAttempts--;
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger.Warning("The patch " + patch.From + "_" + patch.To + " failed to download. Retrying...", "D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\Updater.cs", 120L, "DownloadPatch");
            } while (remainingAttempts > 0);

            if (!downloaded)
            {
                throw new PatcherException();
            }
        }

        private void AddFile(PatchDefinition patch, PatchDefinitionEntry entry)
        {
            var sourcePath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetWorkingFileSystem().CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), entry.RelativePath);
            var destinationPath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ResolveFileSystem().CombinePaths(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), entry.RelativePath);

            EnsureInsideBase(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), sourcePath.FullPath);
            EnsureInsideBase(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath(), destinationPath.FullPath);

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ResolveFileSystem().DeleteFile(destinationPath);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.MoveFile(sourcePath, destinationPath);
            EnsureDefinition(destinationPath.FullPath, entry);
        }

        private void HandlePatch(PatchDefinition patch)
        {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDownloadingPatch, patch.From, patch.To));
            FetchPatch(patch);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetLocalizedMessages().UpdateDownloadedPatch, patch.From, patch.To));

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDecompressingPatch, patch.From, patch.To));
            UnpackPatch(patch);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDecompressedPatch, patch.From, patch.To));

            foreach (var entry in patch.Entries)
            {
                ProcessEntry(patch, entry);
            }

            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ResolveFileSystem().DeleteDirectory(FilePath.Create(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetTempPath()));
        }

        private void DecompressPatch(PatchDefinition patch)
        {
            var uncompressedPath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(FilePath.FromDirectory(uncompressedPath));
            Compressor.Decompress(uncompressedPath, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetDownloadedPatchArchivePath(patch.From, patch.To), null);
        }

        private void ExtractPatch(PatchDefinition patch)
        {
            var uncompressedPath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetWorkingFileSystem().CreateDirectory(FilePath.ForDirectory(uncompressedPath));
            Compressor.Decompress(uncompressedPath, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetDownloadedPatchArchivePath(patch.From, patch.To), null);
        }
    }
}
