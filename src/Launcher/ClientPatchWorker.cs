/*
 * Applies one versioned patch to the game install and reports each step through the shared
 * UpdatingContext. For a patch definition, an Updater downloads and unpacks the patch. Each entry
 * is then sent, by its operation, either to the updater or to an attribute step, and progress
 * advances by the entry's size. Finally the game directory is mounted into the context's archive
 * set. Helpers fetch a patch archive after unmounting its local copy, copy an entry from the patch
 * archives into the game path, and pass size totals and processed counts to the context.
 */
using System;
using Launcher.Core;
using Launcher.Utility;
using UnityEngine;
using System_Single = System.Single;

namespace Launcher {
    public class ClientPatchWorker : PatchWorker {
        /// <summary>
        /// Built once in the constructor from the same context the rest of the class uses, so
        /// downloading, unpacking and entry processing share its settings and archives.
        /// </summary>
        private readonly Updater updater;

        public ClientPatchWorker(UpdatingContext context) : base(context) {
            updater = new Updater(context);
        }

        /// <summary>
        /// Steps run strictly in order: download, decompress, process entries, then mount. A throw
        /// from any step leaves the later steps undone, including mounting the game directory.
        /// </summary>
        private void ValidateFiles(global::Launcher.Core.PatchDefinition definition) {
            context.LogMessage(string.Format(context.LocalizedMessages.ValidatingPatch, definition.From, definition.To));
            updater.DownloadPatch(definition);
            context.LogMessage(string.Format(context.LocalizedMessages.DatFileValidated, definition.From, definition.To));
            context.LogMessage(string.Format(context.LocalizedMessages.ValidatingArchive, definition.From, definition.To));
            updater.DecompressPatch(definition);
            context.LogMessage(string.Format(context.LocalizedMessages.ValidatingEntries, definition.From, definition.To));
            // Entries are handled in the order the definition lists them. One that throws ends the
            // loop, so later entries are neither applied nor counted in progress.
            foreach (global::Launcher.Core.PatchDefinitionEntry f in definition.Entries) {
                ValidateDefinitionEntry(definition, f);
            }
            // The game directory is mounted only after every entry has been processed.
            context.Archives.Mount(GameArchive.FromDirectory(context.Settings.GetGamePath()));
        }
        private void ValidateDefinitionEntry(global::Launcher.Core.PatchDefinition definition, global::Launcher.Core.PatchDefinitionEntry definitionEntry) {
            // An operation outside the four listed cases returns without logging, processing or
            // progress, so such an entry adds nothing to the total.
            switch (definitionEntry.Operation) {
            default:
                return;
            case global::Launcher.Core.PatchOperation.Added:
                context.LogMessage(string.Format(context.LocalizedMessages.AddingFile, definitionEntry.RelativePath));
                updater.ProcessEntry(definition, definitionEntry);
                // Progress moves forward by the entry's Size only after ProcessEntry returns;
                // if it throws, the entry adds nothing to the total.
                context.AddProgress(string.Format(context.LocalizedMessages.FileAdded, definitionEntry.RelativePath), definitionEntry.Size);
                return;
            case global::Launcher.Core.PatchOperation.Deleted:
                context.LogMessage(string.Format(context.LocalizedMessages.DeletingFile, definitionEntry.RelativePath));
                updater.ProcessEntry(definition, definitionEntry);
                context.AddProgress(string.Format(context.LocalizedMessages.FileDeleted, definitionEntry.RelativePath), definitionEntry.Size);
                return;
            case global::Launcher.Core.PatchOperation.Updated:
                context.LogMessage(string.Format(context.LocalizedMessages.UpdatingFile, definitionEntry.RelativePath));
                updater.ProcessEntry(definition, definitionEntry);
                context.AddProgress(string.Format(context.LocalizedMessages.FileUpdated, definitionEntry.RelativePath), definitionEntry.Size);
                return;
            // Attribute changes skip ProcessEntry. The file is looked up in the mounted archives
            // by game path and relative path, and the updater applies the entry's definition to
            // that handle.
            case global::Launcher.Core.PatchOperation.ChangedAttributes:
                context.LogMessage(string.Format(context.LocalizedMessages.ChangingAttributes, definitionEntry.RelativePath));
                ValidateAttributesForFile(definition, definitionEntry);
                // The entry's Size is added even though only attributes change, so a 4096-byte
                // entry advances progress by 4096, just as an updated file would.
                context.AddProgress(string.Format(context.LocalizedMessages.AttributesChanged, definitionEntry.RelativePath), definitionEntry.Size);
                return;
            }
        }
        private void UpdateFiles(long count) {
            // Only records count on the context as the total size; no files are touched here.
            context.SetTotalSize(count);
        }
        /// <summary>
        /// Same order as ValidateFiles, but it unpacks the patch archive through the updater's
        /// ExtractPatch and mounts the game directory into the same archive set.
        /// </summary>
        private void ValidateFilesOg(global::Launcher.Core.PatchDefinition definition) {
            context.LogMessage(string.Format(context.LocalizedMessages.ValidatingPatch, definition.From, definition.To));
            updater.DownloadPatch(definition);
            context.LogMessage(string.Format(context.LocalizedMessages.DatFileValidated, definition.From, definition.To));
            context.LogMessage(string.Format(context.LocalizedMessages.ValidatingArchive, definition.From, definition.To));
            updater.ExtractPatch(definition);
            context.LogMessage(string.Format(context.LocalizedMessages.ValidatingEntries, definition.From, definition.To));
            foreach (global::Launcher.Core.PatchDefinitionEntry f in definition.Entries) {
                ValidateDefinitionEntry(definition, f);
            }
            context.Archives.Mount(GameArchive.FromDirectory(context.Settings.GetGamePath()));
        }
        private void PreparePatchArchive(global::Launcher.Core.PatchDefinition definition) {
            // Both the local path and the remote URL are keyed by the From and To versions, so
            // each version pair has its own downloaded file.
            string fileName = context.Settings.GetDownloadedPatchArchivePath(definition.From, definition.To);
            // The archive at that path is unmounted before the download starts. The download is
            // told only the file's directory, not the file path, and its last argument is null.
            context.Archives.Unmount(GameArchive.FromFile(fileName));
            context.Downloader.Download(context.Settings.GetRemotePatchArchiveUrl(definition.From, definition.To), System.IO.Path.GetDirectoryName(fileName), null);
        }
        private void ValidateAttributesForFile(global::Launcher.Core.PatchDefinition definition, global::Launcher.Core.PatchDefinitionEntry definitionEntry) {
            GameArchive archive = context.Archives.GetEntry(context.Settings.GetGamePath(), definitionEntry.RelativePath);
            updater.ApplyFileDefinition(archive.Handle, definitionEntry);
        }
        /// <summary>
        /// Passes count to the context as processed size; unlike AddProgress, no message goes with
        /// it.
        /// </summary>
        private void ReportProgress(long count) {
            context.AdvanceProcessedSize(count);
        }
        /// <summary>
        /// Same unmount-then-download order as PreparePatchArchive.
        /// </summary>
        private void PreparePatchArchiveOg(global::Launcher.Core.PatchDefinition definition) {
            string fileName = context.Settings.GetDownloadedPatchArchivePath(definition.From, definition.To);
            context.Archives.Unmount(GameArchive.FromFile(fileName));
            context.Downloader.Download(context.Settings.GetRemotePatchArchiveUrl(definition.From, definition.To), System.IO.Path.GetDirectoryName(fileName), null);
        }
        private void DoPatchEntryOg(global::Launcher.Core.PatchDefinition definition, global::Launcher.Core.PatchDefinitionEntry definitionEntry) {
            // The entry is looked up in PatchArchives rather than Archives. Its handle is used as
            // a file path and copied to the game path joined with the entry's relative path.
            GameArchive archive = context.PatchArchives.GetEntry(context.Settings.GetGamePath(), definitionEntry.RelativePath);
            context.FileSystem.CopyFile(FilePath.FromString(archive.Handle), context.FileSystem.Combine(context.Settings.GetGamePath(), definitionEntry.RelativePath));
        }
    }
}
