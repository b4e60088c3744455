using System;
using Launcher.Core;
using Launcher.Utility;
using UnityEngine;
using System_Single = System.Single;

namespace Launcher {
    public partial class ClientPatchWorker : PatchWorker {
        /// <summary>
        /// Checks one patch from definition.From to definition.To in a fixed order: data file, then
        /// patch archive, then entries. A failure in an earlier step stops the later ones from
        /// running.
        /// </summary>
        private void ValidateFiles(Launcher.Core.PatchDefinition definition) {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetStatus(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetTexts().ValidatingPatch, definition.From, definition.To));
            ValidateDatFile(definition);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetStatus(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Texts.DatFileValidated, definition.From, definition.To));
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetStatus(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetTexts().ValidatingArchive, definition.From, definition.To));
            ValidatePatchArchive(definition);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetStatus(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetTexts().ValidatingEntries, definition.From, definition.To));
            // Entries are queued in definition order rather than applied here; each one is then
            // handled by the per-operation code below.
            foreach (Launcher.Core.PatchDefinitionEntry f in definition.Entries) {
                QueueDefinitionEntry(definition, f);
            }
            // Mounting the game directory comes last, after the data file and patch archive checks
            // and after every entry has been queued, so it sees the checked state.
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Archives.Mount(GameArchive.FromDirectory(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Paths.GetGameDirectory()));
        }
        private void ValidateDefinitionEntry(Launcher.Core.PatchDefinition definition, Launcher.Core.PatchDefinitionEntry definitionEntry) {
            // Any operation not listed below returns at once, with no status message and no
            // progress added.
            switch (definitionEntry.Operation) {
            default:
                return;
            case Launcher.Core.PatchOperation.Added:
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetStatus(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Texts.AddingFile, definitionEntry.RelativePath));
                ValidateAddedFile(definition, definitionEntry);
                // Progress moves forward by the entry's Size only after ValidateAddedFile returns;
                // if it throws, the entry adds nothing to the total.
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.AddProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Texts.FileAdded, definitionEntry.RelativePath), definitionEntry.Size);
                return;
            case Launcher.Core.PatchOperation.Deleted:
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetStatus(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Texts.DeletingFile, definitionEntry.RelativePath));
                ValidateDeletedFile(definition, definitionEntry);
                // A deleted entry still adds its Size to progress, so the total advances by the
                // entry sizes the definition lists, whatever the operation.
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.AddProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Texts.FileDeleted, definitionEntry.RelativePath), definitionEntry.Size);
                return;
            case Launcher.Core.PatchOperation.Updated:
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetStatus(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Texts.UpdatingFile, definitionEntry.RelativePath));
                ValidateUpdatedFile(definition, definitionEntry);
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.AddProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Texts.FileUpdated, definitionEntry.RelativePath), definitionEntry.Size);
                return;
            case Launcher.Core.PatchOperation.ChangedAttributes:
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetStatus(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Texts.ChangingAttributes, definitionEntry.RelativePath));
                // Takes the file's handle from the mounted archives under the data directory and
                // applies the entry's attributes to it; the content is not changed here.
                ValidateAttributesForFile(definition, definitionEntry);
                WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.AddProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Texts.AttributesChanged, definitionEntry.RelativePath), definitionEntry.Size);
                return;
            }
        }
        /// <summary>
        /// Sets the total file count; ReportProgress adds to the progress instead of replacing it.
        /// </summary>
        private void UpdateFiles(long count) {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetFileCount(count);
        }
        /// <summary>
        /// Same order as ValidateFiles, but it uses ValidatePatchArchiveOg and mounts the game
        /// directory through GameArchive.FromDirectoryOg.
        /// </summary>
        private void ValidateFilesOg(Launcher.Core.PatchDefinition definition) {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetStatus(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Texts.ValidatingPatch, definition.From, definition.To));
            ValidateDatFile(definition);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetStatus(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Texts.DatFileValidated, definition.From, definition.To));
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetStatus(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetTexts().ValidatingArchive, definition.From, definition.To));
            ValidatePatchArchiveOg(definition);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetStatus(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Texts.ValidatingEntries, definition.From, definition.To));
            foreach (Launcher.Core.PatchDefinitionEntry f in definition.Entries) {
                QueueDefinitionEntry(definition, f);
            }
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetArchives().Mount(GameArchive.FromDirectoryOg(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Paths.GetGameDirectory()));
        }
        private void PreparePatchArchive(Launcher.Core.PatchDefinition definition) {
            // Unmounts the cached patch archive, then downloads it again to the same file name, so
            // the fresh download is not read through a mount of the old file.
            string fileName = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Paths.GetPatchFileName(definition.From, definition.To);
            // Unmount comes before Download, so the file is no longer held by the mounted archive
            // set while it is replaced.
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Archives.Unmount(GameArchive.FromFile(fileName));
            Downloader.Download(fileName, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Paths.GetPatchUrl(definition.From, definition.To), null);
        }
        private void ValidateAttributesForFile(Launcher.Core.PatchDefinition definition, Launcher.Core.PatchDefinitionEntry definitionEntry) {
            // The lookup goes through the mounted archives, so attributes are applied only to an
            // entry those archives can resolve.
            GameArchive archive = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Archives.GetEntry(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Paths.GetDataDirectory(), definitionEntry.RelativePath);
            ApplyAttributes(archive.Handle, definitionEntry);
        }
        private void ReportProgress(long count) {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.AddProgress(count);
        }
        /// <summary>
        /// Same unmount-then-download order as PreparePatchArchive, using GameArchive.FromFileOg to
        /// name the archive to unmount.
        /// </summary>
        private void PreparePatchArchiveOg(Launcher.Core.PatchDefinition definition) {
            string fileName = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Paths.GetPatchFileName(definition.From, definition.To);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Archives.Unmount(GameArchive.FromFileOg(fileName));
            Downloader.Download(fileName, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Paths.GetPatchUrl(definition.From, definition.To), null);
        }
        private void DoPatchEntryOg(Launcher.Core.PatchDefinition definition, Launcher.Core.PatchDefinitionEntry definitionEntry) {
            // Reads the entry from the patch archives rather than the general mounted set, so the
            // content comes from the downloaded patch.
            GameArchive archive = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetPatchArchives().GetEntry(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Paths.GetDataDirectory(), definitionEntry.RelativePath);
            ApplyEntryContent(archive.Handle, definitionEntry);
        }
    }
}
