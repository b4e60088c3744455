using System;
using Launcher.Core;

public partial class PatcherUpdater
{
    private void ProcessPatch(PatchDefinition definition)
    {
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDownloadingArchive, definition.From, definition.To));
        updater.DownloadPatch(definition);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDownloadedArchive, definition.From, definition.To));

        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDecompressingArchive, definition.From, definition.To));
        DecompressPatch(definition);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDecompressedArchive, definition.From, definition.To));

        foreach (var definitionEntry in definition.Entries)
        {
            updater.ProcessEntry(definition, definitionEntry);
        }

        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteDirectory(FilePath.FromString(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetTempPath()));
    }

    private void ProcessPatchFromTemp(PatchDefinition definition)
    {
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDownloadingArchive, definition.From, definition.To));
        updater.DownloadPatch(definition);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDownloadedArchive, definition.From, definition.To));

        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDecompressingArchive, definition.From, definition.To));
        DecompressPatch(definition);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LogMessage(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDecompressedArchive, definition.From, definition.To));

        foreach (var definitionEntry in definition.Entries)
        {
            updater.ProcessEntry(definition, definitionEntry);
        }

        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteDirectory(FilePath.FromString(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetTempPath()));
    }

    private void ComputeDownloadSize()
    {
        long totalSize = 1;
        foreach (var definition in WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchDefinitions)
        {
            totalSize += definition.TotalSize;
        }

        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetTotalSize(totalSize);
    }

    private void InstallFile(PatchDefinition definition, PatchDefinitionEntry definitionEntry)
    {
        var sourceBasePath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(definition.From, definition.To);
        var gamePath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath();
        var sourceInfo = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.Combine(sourceBasePath, definitionEntry.RelativePath);
        var destinationInfo = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.Combine(gamePath, definitionEntry.RelativePath);
        EnsureInsideFolder(sourceBasePath, sourceInfo.FullPath);
        EnsureInsideFolder(gamePath, destinationInfo.FullPath);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(destinationInfo);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.MoveFile(sourceInfo, destinationInfo);
        updater.ApplyFileDefinition(destinationInfo.FullPath, definitionEntry);
    }

    private void DecompressPatch(PatchDefinition definition)
    {
        var uncompressedPath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(definition.From, definition.To);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CreateDirectory(FilePath.FromString(uncompressedPath));
        ZipUtility.ExtractZip(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetDownloadedPatchArchivePath(definition.From, definition.To), null, uncompressedPath);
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
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger.Info("The patch process has been started.");

        var total = 0;

        ComputeTotalSize();

        foreach (var definition in WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchDefinitions)
        {
            var logger = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger;
            logger.Info(string.Concat(new string[] { "Applying patch ", definition.From?.ToString(), "_", definition.To?.ToString(), " - ", definition.Hash }));

            ProcessPatch(definition);
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.CurrentVersion = definition.To;

            total += definition.Entries.Count;
        }

        if (WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.SaveVersion)
        {
            var version = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.CurrentVersion;
            VersionFile.Save(VersionFileBuilder.Build(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.EncodeVersion(version), WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath()));
        }

        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger.Info(string.Format("Update process completed. Applied {0} patches with {1} operations.", WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchDefinitions.Count, total));
    }

    private void ComputeTotalSize()
    {
        long totalSize = 0;
        foreach (var definition in WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchDefinitions)
        {
            totalSize += definition.TotalSize;
        }

        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetTotalSize(totalSize);
    }

    private void RefreshFile(PatchDefinition definition, PatchDefinitionEntry definitionEntry)
    {
        var gamePath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath();
        var fileInfo = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.Combine(gamePath, definitionEntry.RelativePath);
        EnsureInsideFolder(gamePath, fileInfo.FullPath);
        updater.ApplyFileDefinition(fileInfo.FullPath, definitionEntry);
    }

    private static void EnsureInsideFolder(string basePath, string fullPath)
    {
        var root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
        if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) &&
            !root.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString(), StringComparison.Ordinal))
        {
            root += System.IO.Path.DirectorySeparatorChar;
        }

        var target = System.IO.Path.GetFullPath(fullPath);
        if (!target.StartsWith(root, StringComparison.Ordinal))
        {
            throw new InvalidOperationException("The patch entry path points outside of its base folder: " + fullPath);
        }
    }

    private void AdvanceDownloadedSize(long size)
    {
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.AdvanceDownloadedSize(size);
    }

    private void AdvanceProcessedSize(long size)
    {
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.AdvanceProcessedSize(size);
    }

    private void ComputePatchSize()
    {
        long totalSize = 1;
        foreach (var definition in WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchDefinitions)
        {
            totalSize += definition.TotalSize;
        }

        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.SetTotalSize(totalSize);
    }
}
