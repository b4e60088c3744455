/*
 * Applies a chain of patch definitions to the game folder, passing the shared context's settings,
 * file system, logger and progress totals between the steps. Update sets the progress total from
 * every definition's TotalSize. It then runs each patch in list order: download the archive,
 * extract it, hand every entry to updater, then delete the temp folder. CurrentVersion advances
 * after each patch, and a version file may be written at the end. InstallFile and RefreshFile
 * check each entry path with EnsureInsideFolder before they touch any file.
 */
using System;
using Launcher.Core;

public partial class PatcherUpdater
{
    private void ProcessPatch(PatchDefinition definition)
    {
        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDownloadingArchive, definition.From, definition.To));
        // Download must finish before DecompressPatch, which reads the downloaded archive path for
        // the same From/To pair.
        updater.DownloadPatch(definition);
        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDownloadedArchive, definition.From, definition.To));

        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDecompressingArchive, definition.From, definition.To));
        DecompressPatch(definition);
        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDecompressedArchive, definition.From, definition.To));

        // Entries go to updater one at a time, in list order, each paired with its definition.
        foreach (var definitionEntry in definition.Entries)
        {
            updater.ProcessEntry(definition, definitionEntry);
        }

        // The temp folder is removed only after every entry has been processed. An exception in
        // any earlier step skips this call and leaves the folder in place.
        context.FileSystem.DeleteDirectory(FilePath.FromString(context.Settings.GetTempPath()));
    }

    private void ProcessPatchFromTemp(PatchDefinition definition)
    {
        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDownloadingArchive, definition.From, definition.To));
        updater.DownloadPatch(definition);
        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDownloadedArchive, definition.From, definition.To));

        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDecompressingArchive, definition.From, definition.To));
        DecompressPatch(definition);
        context.LogMessage(string.Format(context.LocalizedMessages.UpdateDecompressedArchive, definition.From, definition.To));

        foreach (var definitionEntry in definition.Entries)
        {
            updater.ProcessEntry(definition, definitionEntry);
        }

        context.FileSystem.DeleteDirectory(FilePath.FromString(context.Settings.GetTempPath()));
    }

    private void ComputeDownloadSize()
    {
        long totalSize = 1;
        foreach (var definition in context.PatchDefinitions)
        {
            totalSize += definition.TotalSize;
        }

        context.SetTotalSize(totalSize);
    }

    /// <summary>
    /// Moves one extracted file over the installed copy, then applies the entry's definition to the
    /// moved file.
    /// </summary>
    private void InstallFile(PatchDefinition definition, PatchDefinitionEntry definitionEntry)
    {
        var sourceBasePath = context.Settings.GetUncompressedPatchArchivePath(definition.From, definition.To);
        var gamePath = context.Settings.GetGamePath();
        var sourceInfo = context.FileSystem.Combine(sourceBasePath, definitionEntry.RelativePath);
        var destinationInfo = context.FileSystem.Combine(gamePath, definitionEntry.RelativePath);
        // Both paths are checked before the delete, so an entry such as "../x" throws before any
        // file is removed or moved.
        EnsureInsideFolder(sourceBasePath, sourceInfo.FullPath);
        EnsureInsideFolder(gamePath, destinationInfo.FullPath);
        context.FileSystem.DeleteFile(destinationInfo);
        context.FileSystem.MoveFile(sourceInfo, destinationInfo);
        updater.ApplyFileDefinition(destinationInfo.FullPath, definitionEntry);
    }

    private void DecompressPatch(PatchDefinition definition)
    {
        var uncompressedPath = context.Settings.GetUncompressedPatchArchivePath(definition.From, definition.To);
        context.FileSystem.CreateDirectory(FilePath.FromString(uncompressedPath));
        // Extracts the downloaded archive into the folder created just above.
        ZipUtility.ExtractZip(context.Settings.GetDownloadedPatchArchivePath(definition.From, definition.To), null, uncompressedPath);
    }

    /// <summary>
    /// True while the patch index still holds a patch from the installed version.
    /// </summary>
    public bool IsUpdateNeeded()
    {
        return updater.IsUpdateAvailable();
    }

    public void Update()
    {
        context.Logger.Info("The patch process has been started.");

        // Counts entries, not bytes; it is used only in the final log line.
        var total = 0;

        // The total is set before the loop so downloads and processing advance against a known
        // size.
        ComputeTotalSize();

        foreach (var definition in context.PatchDefinitions)
        {
            context.Logger.Info("Applying patch " + definition.From + "_" + definition.To + " - " + definition.Hash);

            ProcessPatch(definition);
            // Because this is set after each patch, a failure in a later patch leaves it at the
            // last fully applied version.
            context.CurrentVersion = definition.To;

            total += definition.Entries.Count;
        }

        if (context.Settings.SaveVersion)
        {
            // The version file is written only after every patch in the list has been applied.
            VersionFile.Save(VersionFileBuilder.Build(context.EncodeVersion(context.CurrentVersion), context.FileSystem, context.Logger, context.Settings.GetGamePath()));
        }

        context.Logger.Info(string.Format("Update process completed. Applied {0} patches with {1} operations.", context.PatchDefinitions.Count, total));
    }

    /// <summary>
    /// Sums the size of every patch; for example, patches of 300 and 700 give a total of 1000.
    /// </summary>
    private void ComputeTotalSize()
    {
        long totalSize = 0;
        foreach (var definition in context.PatchDefinitions)
        {
            totalSize += definition.TotalSize;
        }

        context.SetTotalSize(totalSize);
    }

    /// <summary>
    /// Unlike InstallFile, nothing is moved; the definition is applied to the file already in the
    /// game folder.
    /// </summary>
    private void RefreshFile(PatchDefinition definition, PatchDefinitionEntry definitionEntry)
    {
        var gamePath = context.Settings.GetGamePath();
        var fileInfo = context.FileSystem.Combine(gamePath, definitionEntry.RelativePath);
        EnsureInsideFolder(gamePath, fileInfo.FullPath);
        updater.ApplyFileDefinition(fileInfo.FullPath, definitionEntry);
    }

    /// <summary>
    /// Throws unless fullPath resolves inside basePath; an empty basePath means the current
    /// directory.
    /// </summary>
    private static void EnsureInsideFolder(string basePath, string fullPath)
    {
        var root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
        if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) &&
            !root.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString(), StringComparison.Ordinal))
        {
            // The trailing separator stops "/game" from matching "/gamex/a". With "/game/" as
            // root, "/game/../etc" resolves to "/etc" and throws.
            root += System.IO.Path.DirectorySeparatorChar;
        }

        var target = System.IO.Path.GetFullPath(fullPath);
        // Ordinal comparison is case-sensitive, so a path that differs from root only in letter
        // case throws.
        if (!target.StartsWith(root, StringComparison.Ordinal))
        {
            throw new InvalidOperationException("The patch entry path points outside of its base folder: " + fullPath);
        }
    }

    /// <summary>
    /// Both Advance methods only forward the byte count to the shared context progress.
    /// </summary>
    private void AdvanceDownloadedSize(long size)
    {
        context.AdvanceDownloadedSize(size);
    }

    private void AdvanceProcessedSize(long size)
    {
        context.AdvanceProcessedSize(size);
    }

    private void ComputePatchSize()
    {
        long totalSize = 1;
        foreach (var definition in context.PatchDefinitions)
        {
            totalSize += definition.TotalSize;
        }

        context.SetTotalSize(totalSize);
    }
}
