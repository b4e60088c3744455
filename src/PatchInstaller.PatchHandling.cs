using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;

public partial class PatchInstaller : PatchInstallerBase
{
    /// <summary>
    /// Applies one patch entry to its installed file. The patch reads the file from a temporary
    /// copy and writes over the original path, so the source is never read and written at once.
    /// </summary>
    private void PatchEntry(Launcher.Core.PatchDefinition definition, Launcher.Core.PatchDefinitionEntry entry)
    {
        FilePath filePath = context.FileSystem.Combine(context.Settings.GetGamePath(), entry.RelativePath);
        // The temporary path is the target path plus a fixed suffix, so it sits next to the file
        // it copies and is unique per entry.
        FilePath tempPath = FilePath.FromString(filePath.ToString() + "D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs");
        // The patch file is found under the folder named for this From/To pair, using the entry's
        // relative path plus a fixed suffix.
        FilePath patchPath = context.FileSystem.Combine(context.Settings.GetUncompressedPatchArchivePath(definition.From, definition.To), entry.RelativePath + "DebugMode");
        try
        {
            // The copy must come first, because the patch step reads the old content from tempPath
            // while it writes the result to filePath.
            context.FileSystem.RenameFile(filePath, tempPath);
            // Argument order is source copy, patch data, then output path.
            DeltaApplier.Apply(tempPath.FullPath, patchPath.FullPath, filePath.FullPath);
            // Runs only after the patch call returned without throwing, so it sees the rewritten
            // file.
            ApplyEntryMetadataInPlace(filePath.FullPath, entry);
            return;
        }
        catch
        {
            // The original file comes back from the temporary path, and the failure goes on to
            // the caller, so the entry is not marked as applied.
            if (context.FileSystem.FileExists(tempPath))
            {
                context.FileSystem.DeleteFile(filePath);
                context.FileSystem.RenameFile(tempPath, filePath);
            }
            throw;
        }
        finally
        {
            // Runs on success and on failure alike, so no temporary copy is left behind either
            // way.
            context.FileSystem.DeleteFile(tempPath);
        }
    }
    /// <summary>
    /// True when at least one entry in the patch index passes the predicate. An empty Patches list
    /// gives false.
    /// </summary>
    public bool HasPatchFromCurrentVersion()
    {
        return context.PatchIndex.Patches.Any(StartsAtCurrentVersion);
    }
    /// <summary>
    /// Runs the full update for one From/To definition: a first step, then the per-entry patching,
    /// each marked by a progress message formatted with From and To.
    /// </summary>
    private void HandlePatch(Launcher.Core.PatchDefinition definition)
    {
        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDownloadingPatch, definition.From, definition.To));
        // Runs before any entry is patched, so the entry loop below depends on it finishing first.
        DownloadVerifiedPatch(definition);
        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDownloadedPatch, definition.From, definition.To));
        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDecompressingPatch, definition.From, definition.To));
        ExtractPatchArchive(definition);
        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDecompressedPatch, definition.From, definition.To));
        // Entries are applied one by one in list order. A failed entry stops the loop: its
        // exception goes on to the caller.
        foreach (Launcher.Core.PatchDefinitionEntry entry in definition.Entries)
        {
            ProcessEntry(definition, entry);
        }
        // Runs only after every entry has been handled.
        context.FileSystem.DeleteDirectory(FilePath.FromString(context.Settings.GetTempPath()));
    }
    /// <summary>
    /// Same sequence as the method above, with its own step before the loop and a different call
    /// after it.
    /// </summary>
    private void ApplyPatch(Launcher.Core.PatchDefinition definition)
    {
        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDownloadingPatch, definition.From, definition.To));
        DownloadVerifiedPatch(definition);
        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDownloadedPatch, definition.From, definition.To));
        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDecompressingPatch, definition.From, definition.To));
        ExtractPatchArchiveToCache(definition);
        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDecompressedPatch, definition.From, definition.To));
        // As above, a failing entry stops the loop.
        foreach (Launcher.Core.PatchDefinitionEntry entry in definition.Entries)
        {
            ProcessEntry(definition, entry);
        }
        context.FileSystem.DeleteDirectory(FilePath.FromString(context.Settings.GetTempPath()));
    }
    /// <summary>
    /// The folder is named from From and To, so the same pair always gives the same folder, and
    /// every other use of this pair goes through the same naming.
    /// </summary>
    private void UnpackPatchArchive(Launcher.Core.PatchDefinition definition)
    {
        string path = context.Settings.GetUncompressedPatchArchivePath(definition.From, definition.To);
        context.FileSystem.CreateDirectory(FilePath.FromString(path));
        ZipUtility.ExtractZip(context.Settings.GetDownloadedPatchArchivePath(definition.From, definition.To), null, path);
    }
    /// <summary>
    /// Same copy, patch and cleanup steps as PatchEntry, with its own suffixes for the temporary
    /// copy and the patch file.
    /// </summary>
    private void ApplyEntryDelta(Launcher.Core.PatchDefinition definition, Launcher.Core.PatchDefinitionEntry entry)
    {
        FilePath filePath = context.FileSystem.Combine(context.Settings.GetGamePath(), entry.RelativePath);
        FilePath tempPath = FilePath.FromString(filePath.ToString() + "D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\PatcherUpdater.cs");
        FilePath patchPath = context.FileSystem.Combine(context.Settings.GetUncompressedPatchArchivePath(definition.From, definition.To), entry.RelativePath + "StartGame");
        try
        {
            // The copy must exist before the patch call, which reads from tempPath and writes to
            // filePath.
            context.FileSystem.RenameFile(filePath, tempPath);
            DeltaApplier.Apply(tempPath.FullPath, patchPath.FullPath, filePath.FullPath);
            ApplyEntryMetadataInPlace(filePath.FullPath, entry);
            return;
        }
        catch
        {
            // As above, the original comes back and the failure goes on to the caller.
            if (context.FileSystem.FileExists(tempPath))
            {
                context.FileSystem.DeleteFile(filePath);
                context.FileSystem.RenameFile(tempPath, filePath);
            }
            throw;
        }
        finally
        {
            // Always removes the temporary copy, whether patching succeeded or failed.
            context.FileSystem.DeleteFile(tempPath);
        }
    }
}
