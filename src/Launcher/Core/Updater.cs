/*
 * Brings the installed game up to date by applying patch definitions from the shared context in
 * order. For each patch, HandlePatch downloads the archive with hash-checked retries, extracts it,
 * and applies every entry to the game folder: add, delete, delta-update or attribute change.
 * Before any file is touched, each path built from an entry is checked to resolve under its base
 * folder. Progress flows through the context: the total is set once up front, and the downloaded
 * and processed sizes grow as work completes.
 */
using Launcher.Core.Exceptions;

namespace Launcher.Core
{
    public partial class Updater : IUpdater
    {
        /// <summary>
        /// Shared state for every method here: settings, file system, logger, progress counters and
        /// CurrentVersion, which Update moves forward and IsPatchNeeded reads.
        /// </summary>
        private readonly UpdatingContext context;

        public Updater(UpdatingContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Applies the context's patch definitions in order, moving the installed version to each
        /// patch's To and saving it once that patch is applied.
        /// </summary>
        public void Update()
        {
            // The sizes of all patches are summed before the first one runs, so the progress total
            // stays fixed for the whole update.
            InitializeTotalProgress();
            foreach (var patch in context.PatchDefinitions)
            {
                HandlePatch(patch);
                // This runs only after HandlePatch returns. If a patch throws, CurrentVersion and
                // the saved version file stay at the last patch that completed.
                context.CurrentVersion = patch.To;
                if (context.Settings.SaveVersion)
                {
                    VersionFile.Save(VersionFileBuilder.Build(context.EncodeVersion(patch.To), context.FileSystem, context.Logger, context.Settings.GetGamePath()));
                }
            }
        }

        /// <summary>
        /// True when the patch index holds a patch from the installed version.
        /// </summary>
        public bool IsUpdateAvailable()
        {
            // An empty patch list makes Exists return false.
            return context.PatchIndex.Patches.Exists(IsPatchNeeded);
        }

        /// <summary>
        /// Resolves the entry under the game folder and checks it before doing anything, so a
        /// relative path such as "..\x" throws instead of leaving the folder. An operation value
        /// with no matching case changes no file, but its size is still counted.
        /// </summary>
        internal void ProcessEntry(PatchDefinition patch, PatchDefinitionEntry entry)
        {
            var gamePath = context.Settings.GetGamePath();
            var filePath = context.FileSystem.Combine(gamePath, entry.RelativePath);
            EnsureInsideBase(gamePath, filePath.FullPath);
            switch (entry.Operation)
            {
                case PatchOperation.Added:
                    AddFile(patch, entry);
                    break;
                case PatchOperation.Deleted:
                    context.FileSystem.DeleteFile(filePath);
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
                string.Equals(entry.RelativePath, context.Settings.LauncherExecutableName, System.StringComparison.OrdinalIgnoreCase))
            {
                context.MarkDirty(entry.RelativePath, entry);
            }
            // Size is counted only after the operation and the restart check succeed. An entry
            // that throws adds nothing to the processed total.
            context.AdvanceProcessedSize(entry.Size);
        }

        /// <summary>
        /// Download callback: each reported byte count is added to the context's downloaded total.
        /// </summary>
        private void OnDownloadProgress(long bytes)
        {
            context.AdvanceDownloadedSize(bytes);
        }

        /// <summary>
        /// Delta-updates one file. The current file is renamed aside and used as the delta source,
        /// and the result is written back to the original path. Attributes and write time are then
        /// taken from the entry. Both paths are bounds-checked before anything is renamed.
        /// </summary>
        private void PatchFile(PatchDefinition patch, PatchDefinitionEntry entry)
        {
            var filePath = context.FileSystem.Combine(context.Settings.GetGamePath(), entry.RelativePath);
            var backupFile = FilePath.FromString(filePath.ToString() + "ExecutableToRun");
            var patchFile = context.FileSystem.Combine(context.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), entry.RelativePath + "Fixed metadata for {0}");

            EnsureInsideBase(context.Settings.GetGamePath(), filePath.FullPath);
            EnsureInsideBase(context.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), patchFile.FullPath);

            try
            {
                // The rename frees the original path, so DeltaApplier can write its output there
                // while reading the old content from the backup.
                context.FileSystem.RenameFile(filePath, backupFile);
                DeltaApplier.Apply(backupFile.FullPath, patchFile.FullPath, filePath.FullPath);
                ApplyFileDefinition(filePath.FullPath, entry);
            }
            catch
            {
                // The original comes back from its backup, and the failure goes on to the caller.
                if (context.FileSystem.FileExists(backupFile))
                {
                    // Any partly written output is removed so that the backup can take its
                    // original path again.
                    context.FileSystem.DeleteFile(filePath);
                    context.FileSystem.RenameFile(backupFile, filePath);
                }
                throw;
            }
            finally
            {
                // After a successful apply, this removes the old copy. After a restore, the backup
                // has already been renamed back to the original path.
                context.FileSystem.DeleteFile(backupFile);
            }
        }
        
        /// <summary>
        /// An empty base means the current directory. Trailing separators are trimmed and exactly
        /// one is appended, so a sibling folder can't pass the prefix test. For example, base
        /// "C:\Game" gives root "C:\Game\": "C:\Game\a.dll" passes, while "C:\GameData\a.dll" and
        /// "C:\Game" itself throw. Case is ignored.
        /// </summary>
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

        /// <summary>
        /// Only From is compared with CurrentVersion. The entry's target version plays no part.
        /// </summary>
        private bool IsPatchNeeded(PatchIndexEntry indexEntry)
        {
            return indexEntry.From.Equals(context.CurrentVersion);
        }

        private bool IsPatchFromCurrentVersion(PatchIndexEntry indexEntry)
        {
            return indexEntry.From.Equals(context.CurrentVersion);
        }

        private bool IsPatchFromInstalledVersion(PatchIndexEntry indexEntry)
        {
            return indexEntry.From.Equals(context.CurrentVersion);
        }

        private void InitializeTotalProgress()
        {
            // The sum is kept in a long, so patch sets larger than 2 GB can't overflow an int.
            long maxSize = 0;
            foreach (var patch in context.PatchDefinitions)
            {
                maxSize += patch.TotalSize;
            }

            context.SetTotalSize(maxSize);
        }

        /// <summary>
        /// Copies the entry's attributes and last write time onto the file. Add, update and
        /// attribute-only entries all finish here.
        /// </summary>
        internal void ApplyFileDefinition(string filePath, PatchDefinitionEntry entry)
        {
            context.FileSystem.SetAttributes(FilePath.FromString(filePath), entry.Attributes);
            context.FileSystem.SetLastWriteTime(FilePath.FromString(filePath), entry.LastWriting);
        }

        internal void DownloadPatch(PatchDefinition patch)
        {
            // The temp folder must exist before the downloader writes into it.
            context.FileSystem.CreateDirectory(FilePath.FromString(context.Settings.GetTempPath()));
            var archivePath = context.Settings.GetDownloadedPatchArchivePath(patch.From, patch.To);

            // The do-while always makes at least one attempt, even when PatchDownloadAttempts is
            // zero or negative. With 3 attempts that all fail, there are three downloads, three
            // deletions and three warnings, then a PatcherException.
            var remainingAttempts = context.Settings.PatchDownloadAttempts;
            var downloaded = false;
            do
            {
                try
                {
                    context.Downloader.Download(context.Settings.GetRemotePatchArchiveUrl(patch.From, patch.To), context.Settings.GetTempPath(), OnDownloadProgress);

                    // The hash is read from archivePath, so the file downloaded into the temp
                    // folder has to land at that path to be accepted.
                    if (Hashing.GetFileHash(archivePath, context.FileSystem) == patch.Hash)
                    {
                        downloaded = true;
                        break;
                    }
                }
                catch
                {
                    // Retry
                }

                // A mismatched or partial archive is deleted, so the next attempt starts without
                // it.
                context.FileSystem.DeleteFile(FilePath.FromString(archivePath));
                remainingAttempts--;
                context.Logger.Warning("The patch " + patch.From + "_" + patch.To + " failed to download. Retrying...", "D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\Updater.cs", 120L, "DownloadPatch");
            } while (remainingAttempts > 0);

            if (!downloaded)
            {
                throw new PatcherException("The patch " + patch.From + "_" + patch.To + " could not be downloaded.");
            }
        }

        /// <summary>
        /// The extracted file is moved rather than copied, and any existing file at the destination
        /// is deleted first. The entry's metadata is applied after the move.
        /// </summary>
        private void AddFile(PatchDefinition patch, PatchDefinitionEntry entry)
        {
            var sourcePath = context.FileSystem.Combine(context.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), entry.RelativePath);
            var destinationPath = context.FileSystem.Combine(context.Settings.GetGamePath(), entry.RelativePath);

            EnsureInsideBase(context.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To), sourcePath.FullPath);
            EnsureInsideBase(context.Settings.GetGamePath(), destinationPath.FullPath);

            context.FileSystem.DeleteFile(destinationPath);
            context.FileSystem.MoveFile(sourcePath, destinationPath);
            ApplyFileDefinition(destinationPath.FullPath, entry);
        }

        /// <summary>
        /// Runs download, extraction, then every entry in listed order. The temp folder is deleted
        /// only when all entries succeed, so a throwing entry leaves it in place.
        /// </summary>
        private void HandlePatch(PatchDefinition patch)
        {
            context.LogMessage(string.Format(context.LocalizedMessages.UpdateDownloadingPatch, patch.From, patch.To));
            DownloadPatch(patch);
            context.LogMessage(string.Format(context.LocalizedMessages.UpdateDownloadedPatch, patch.From, patch.To));

            context.LogMessage(string.Format(context.LocalizedMessages.UpdateDecompressingPatch, patch.From, patch.To));
            DecompressPatch(patch);
            context.LogMessage(string.Format(context.LocalizedMessages.UpdateDecompressedPatch, patch.From, patch.To));

            foreach (var entry in patch.Entries)
            {
                ProcessEntry(patch, entry);
            }

            context.FileSystem.DeleteDirectory(FilePath.FromString(context.Settings.GetTempPath()));
        }

        /// <summary>
        /// Creates the extraction folder, then unpacks the downloaded archive into it.
        /// ProcessEntry's add and update steps read from this folder.
        /// </summary>
        internal void DecompressPatch(PatchDefinition patch)
        {
            var uncompressedPath = context.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To);
            context.FileSystem.CreateDirectory(FilePath.FromString(uncompressedPath));
            ZipUtility.ExtractZip(context.Settings.GetDownloadedPatchArchivePath(patch.From, patch.To), null, uncompressedPath);
        }

        /// <summary>
        /// Performs the same steps as DecompressPatch, with the same paths.
        /// </summary>
        internal void ExtractPatch(PatchDefinition patch)
        {
            var uncompressedPath = context.Settings.GetUncompressedPatchArchivePath(patch.From, patch.To);
            context.FileSystem.CreateDirectory(FilePath.FromString(uncompressedPath));
            ZipUtility.ExtractZip(context.Settings.GetDownloadedPatchArchivePath(patch.From, patch.To), null, uncompressedPath);
        }
    }
}
