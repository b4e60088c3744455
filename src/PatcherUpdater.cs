using System;
using Launcher.Core;

public partial class PatcherUpdater
{
    private void ProcessPatch(PatchDefinition definition)
    {
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDownloadingArchive, definition.From, definition.To));
        DownloadPatch(definition);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDownloadedArchive, definition.From, definition.To));

        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDecompressingArchive, definition.From, definition.To));
        DecompressPatchArchive(definition);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDecompressedArchive, definition.From, definition.To));

        foreach (var definitionEntry in definition.Entries)
        {
            ProcessFile(definition, definitionEntry);
        }

        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteDirectory(FilePath.Parse(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetTempPath()));
    }

    private void ProcessPatchFromTemp(PatchDefinition definition)
    {
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDownloadingArchive, definition.From, definition.To));
        FetchPatchArchive(definition);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetLocalizedMessages().UpdateDownloadedArchive, definition.From, definition.To));

        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.LocalizedMessages.UpdateDecompressingArchive, definition.From, definition.To));
        DecompressPatch(definition);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.ReportProgress(string.Format(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetLocalizedMessages().UpdateDecompressedArchive, definition.From, definition.To));

        foreach (var definitionEntry in definition.Entries)
        {
            ProcessFile(definition, definitionEntry);
        }

        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteDirectory(FilePath.Create(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetTempPath()));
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
        var sourceInfo = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CombinePaths(sourceBasePath, definitionEntry.RelativePath);
        var destinationInfo = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.CombinePaths(gamePath, definitionEntry.RelativePath);
        EnsureInsideFolder(sourceBasePath, sourceInfo.FullPath);
        EnsureInsideFolder(gamePath, destinationInfo.FullPath);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.DeleteFile(destinationInfo);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.FileSystem.MoveFile(sourceInfo, destinationInfo);
        SetFileAttributes(destinationInfo.FullPath, definitionEntry);
    }

    private void DecompressPatch(PatchDefinition definition)
    {
        var uncompressedPath = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetUncompressedPatchArchivePath(definition.From, definition.To);
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetTempFileSystem().CreateDirectory(FilePath.FromString(uncompressedPath));
        Compressor.Decompress(uncompressedPath, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetPatchArchivePath(definition.From, definition.To), null);
    }

    public void Update()
    {
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger.Info("The patch process has been started.");

        var total = 0;

        ComputeTotalSize();

        foreach (var definition in WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.PatchDefinitions)
        {
            var logger = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetLogger();
            logger.Info(string.Concat(new string[] { "Applying patch ", definition.From?.ToString(), "_", definition.To?.ToString(), " - ", definition.Hash }));

            ApplyPatch(definition);

            total += definition.Entries.Count;
        }

        if (WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.SaveVersion)
        {
            var version = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetCurrentVersion();
            VersionFile.Save(VersionFileBuilder.Build(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.EncodeVersion(version), WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetGameFileSystem(), WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Logger, WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.Settings.GetGamePath()));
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
        var fileInfo = WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW.GetGameFileSystem().CombinePaths(gamePath, definitionEntry.RelativePath);
        EnsureInsideFolder(gamePath, fileInfo.FullPath);
        EnsureFileAttributes(fileInfo.FullPath, definitionEntry);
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
