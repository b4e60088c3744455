using System;
using System.Collections.Generic;
using System.IO;
using Launcher.Core;
using Launcher.Core.Localization;
using Version = Launcher.Core.Versioning.Version;

/// <summary>
/// What the obfuscated updater twin works with: the launcher's context.
/// </summary>
public abstract class WVWWWWVVVVVVWVVWWVVWVWVWVVVVWVWVWVWWWVVVVWWVWVW
{
    protected readonly UpdatingContext WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW;

    protected WVWWWWVVVVVVWVVWWVVWVWVWVVVVWVWVWVWWWVVVVWWVWVW(UpdatingContext context)
    {
        WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW = context;
    }
}

/// <summary>
/// The obfuscated updater twin's own missing members, handing on to its twins and to Updater.
/// </summary>
public partial class VVWWWVWVWWVWVVWVWVWVWVVVWWVVVVVWWVWVWWWWWVWWVWW
{
    public VVWWWVWVWWVWVVWVWVWVWVVVWWVVVVVWWVWVWWWWWVWWVWW(UpdatingContext context) : base(context)
    {
    }

    private bool WWWVWWVWVWVVVVVVWWVVWVWVWWVVWVWVWWWWWVVVVWWWVWW(PatchIndexEntry patch) { return StartsAtInstalledVersion(patch); }
    private bool VWVVVWWVWVWWVWVWVVWVVVVWVWVWVVVVWWWWVWVWVWWWWVW(PatchIndexEntry patch) { return StartsAtTargetVersion(patch); }
    private void VWWWVVWWVVVWWWVWWVWVWVWWVVWVWVVWVWVWVVVVVWWVWVV(string path, PatchDefinitionEntry entry) { ApplyEntryMetadata(path, entry); }
    private void VWVWWWWWWVVVWVVVWWVVVWVWWWVWVVWWVVWWWVWVWVVVWWW(string path, PatchDefinitionEntry entry) { ApplyEntryMetadataInPlace(path, entry); }
    private void WWVWWVVVWWVWWWWVVWVWWWVVWVVWVVWVWVVVWWVVWVVWWVV(PatchDefinition definition) { DownloadVerifiedPatch(definition); }
    private void WWWWWWVVVWVWWVVWWVVVVWVVWWWWWWWVWVWVVWWWWWWWWVW(PatchDefinition definition) { DownloadVerifiedPatch(definition); }
    private void WVVVVWVVWVWVVWWVVVWVWVVWVWVVWWVVVVVWWWVVWVWWVWW(PatchDefinition definition) { DownloadPatchArchive(definition); }
    private void WVWWVWWVWVVWWWWVWVVWVWWWVVVVVVWVWWWWVWVVWWWVWWV(PatchDefinition definition) { DownloadPatchArchiveToCache(definition); }
    private void WWWWWVWVWVVVWWWWWVWVWWVVVVVVVVVWVWWVVWWVWWVVWWV(PatchDefinition definition, PatchDefinitionEntry entry) { new Updater(WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW).ProcessEntry(definition, entry); }
}

namespace Launcher.Core
{
    public partial class UpdatingContext
    {
        public DownloaderHelper WVVVWWVWVVVWVWWVVWWWWWVVWVWVVWVVWWVWWVWVVWWWWVW() { return FileSystem; }
        public DownloaderHelper VWWVVVVVVWWWVVVWVVVWVWWWWVVWWVWWWWVVWVWWWWWWVWW() { return FileSystem; }
        public DownloaderHelper VWWWWVVWVVWWVWVVVVVWWWWWVWVWVWVWWWVWVVWVWWWWWVV() { return FileSystem; }
        public DownloaderHelper WVVVVWWWVVVWVWVVVWVWWVWVWWWWWVVWWWWVVWVVVVWVWWW() { return FileSystem; }
        public DownloaderHelper WWVWWVWWVVWVWWVVWVVVWWWVVWVVVWVVWVVWVVWVWVVWVVW { get { return FileSystem; } }
        public Downloader WVWWWVWWWWVWVWVWVWWWVVVVVVVWWVWVWVWWWWWWWWVWWWW() { return Downloader; }
        public LauncherSettings VWWWVWWWVVWWWWVVVVVWVVWWWWVWVVWVVWWVWVVWVVVWVVV { get { return Settings; } }
        public Version WVVWWWVWVWVVVVWVWWWVWVWVVVVWWWVVVVWVVWVVWVVVWVW() { return CurrentVersion; }
        public Version WVVWVWVVWWVWWVWVVVVVVWVWVVVVWWWVWVWVVWVVVWWWWVW { get { return CurrentVersion; } }
        public PatchIndex WWVWWVWWVVVWWWWVVVVVVWVWWVVWVVVVWWWWVWWWWVWVWVW { get { return PatchIndex; } }
        public PatchIndex VWVWVVWVWWWWWVWWVWVVWVVVVVVWVVVWVVVVVVVWWVVVWVV() { return PatchIndex; }
        public List<PatchDefinition> WVWWVVVVVVWWWVVWVWVWVWWWVWVVWWVVWWWVVWWVVVWWVWW { get { return PatchDefinitions; } }
        public Logger WVVVWVVWWWVVVVWWVVWWWVVVWWWWWWWWVVVWWVVVWWVVWVV { get { return Logger; } }
        public LocalizedMessages WWWVWWWVWVVVVVVWWWVVVVWVWWWWWWWWVWVVWWWVWVWWWWW() { return LocalizedMessages; }
        public LocalizedMessages VVVWWVVVWVWVWVVWVVVVWWWWVVWWVWWWWWWWVWWVWVVWWVV { get { return LocalizedMessages; } }
        public void VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW(long bytes) { AdvanceDownloadedSize(bytes); }
        public void WWWVVWVVVVVWWWWVVWWVWWVWVWVWWWWWVWWVVVVWWVWVWWW(string message) { LogMessage(message); }
    }

    public partial class LauncherSettings
    {
        public string VVVVVVVWWVWVVVWWWWVVWVVWWWWWVVWVWWWVVVVWVVWWWVW(Version from, Version to) { return GetUncompressedPatchArchivePath(from, to); }
        public string VVWWWWVVVWVVWVWWWWVVWVVVWVWVWVWWVVWWWVWWWWWWVVV(Version from, Version to) { return GetDownloadedPatchArchivePath(from, to); }
        public string WWWWVVWVWWWWWVVWVWVVVVVWWVVWVVWVVVWVVWVVVVVVVVV(Version from, Version to) { return GetRemotePatchArchiveUrl(from, to); }
        public string WVVWVVWWWVVVWVVVWWVWVWVWWWWWWWVWVWWVWWVVVWVVWWV() { return GetGamePath(); }
        public string VWWVVVWWWVWVVVWVVWVWVVWVVWVVVVVVWVVVWWWWVVVVWVV() { return GetTempPath(); }
        public int WWWVVVVVWWWVVVWVWVWWVVVVWVVVWWWWVVVVVWVWVWWVWVW { get { return PatchDownloadAttempts; } }
    }

    public partial class Logger
    {
        public void WVWVVWWWWWWWVVVVVVVVVVVWWVVVVVWVWWVWVWWVVWWVVWV(string message, string file, long line, string member) { Warning(message, file, line, member); }
    }

    public partial class Downloader
    {
        public void VWVVWWWVWVVWWVVVVWWVVVVWWVWWVVWWWWVWVWVWVVVVVWV(string url, string folder, Action<long> progress) { Download(url, folder, progress); }
    }

    public static partial class Hashing
    {
        public static string VWWVVVVWVVVWVVWWVWVWWVVWWWWWVWWWWVVVVWVWVWWWVVV(string path, DownloaderHelper fileSystem) { return GetFileHash(path, fileSystem); }
    }

    internal static partial class DeltaApplier
    {
        public static void VWVWWWVVWVWWWVVWWVWVVWVVVVVVVVVWWVVWVWVWVWVVVVW(string basisPath, string deltaPath, string outputPath) { Apply(basisPath, deltaPath, outputPath); }
    }
}

namespace Launcher.Core.Localization
{
    public partial class LocalizedMessages
    {
        public string VWVVWVWWVVVVVWWVVWVWWWWWWWWVWWWVVVVVVWVVWVWVWVW { get { return UpdateDownloadingPatch; } }
        public string WVVVWWVVWVWWWWWVVWWWWWVVVVWWVVWVVWWVVVVVWWVWWWW { get { return UpdateDownloadedPatch; } }
        public string WWVVWVVWVWVVVVWVVVVVVWVVWVWVWVWWVWVWWVWVWVWVWVV { get { return UpdateDecompressingPatch; } }
        public string WWWWWVWWVVWWVWVVWVVWWVVVVVVWWVWWWVWWWWVWVWWVWVW { get { return UpdateDecompressedPatch; } }
    }
}

public partial class DownloaderHelper
{
    public FilePath WWVWVWVVWWVWWWVWVVVWWVWVWWWWVVWVWWWWVWVWWVVVVWW(string first, string second) { return Combine(first, second); }
    public void WVVWWWVWVVVVVWWVWVVVWVVWVWVVWWWVWWVVVWWWWWVVVWV(FilePath path) { CreateDirectory(path); }
    public void WVWVVWWWWWWWVWWVVWWWVVWVVVWVVWVWVVVWWWWWVWWVVWW(FilePath path) { DeleteFile(path); }
    public void VWWWWVWVWVVVVWVWWWVVVVWVWVWWWWWWWVVVVWVWVVVVWVW(FilePath path) { DeleteDirectory(path); }
    public void WVVVVVVVWVVWWVWVVVWWVWWWVVVVVVWWWWWWVWWWVWWWWWV(FilePath path, FileAttributes attributes) { SetAttributes(path, attributes); }
    public void WWVWWVWVVWWWWWWWVVWVWVVVWVVWWWWWWVWVVVVVWVVVVVW(FilePath path, DateTime time) { SetLastWriteTime(path, time); }
    public void WWWWWWWWWWWVVVWWWVWWWWWWWWWVWVVVWVVVVWWVVVVVVVV(FilePath source, FilePath destination) { RenameFile(source, destination); }
    public void WWWWVWWVWWVWWWWVWVVWWVWWWWVVWWWVVWVVWVVWWVVWWVW(FilePath source, FilePath destination) { MoveFile(source, destination); }
}

public partial class FilePath
{
    public string WVVWWWVVWWVVWWWWVVVWVWWVVWVWWVWWWWVWWWVVWWVVVWW { get { return FullPath; } }
    public static FilePath VVWVVWVWVWWVVVWWVWVVVVWVWVWWVWWWVVWVVVWVWVVWVWV(string path) { return FromString(path); }
    public static FilePath WWVWWWWWVWWVVWVVWVWWWWWWWWVVWVVVWWWWWWVVWWWVWWV(string path) { return FromString(path); }
    public static FilePath WVVWVWWVWVVWVVWVVWVVVVWVVVVWVVWWVWWVVVWVVVWVVVW(string path) { return FromString(path); }
    public static FilePath WVVWWWVWWVWVWWWVVWWVVVWVVWWVWWWVWWVWWVVWVVVWVVW(string path) { return FromString(path); }
    public static FilePath VWWVVWWWWVWWWWVWWWVWWWWVVWWWVWVVWVWWVVWWWVWVWVV(string path) { return FromString(path); }
    public static FilePath WWVWVVVWVWWWVVVWWWVWVWVWWVVWWWVVWVWVWWVWWWWWVVW(string path) { return FromString(path); }
    public static FilePath VWVVWVWVVWVWWWVVWVWVVVVWVVVWWVVWVWWVVWVVVVWVVWW(string path) { return FromString(path); }
    public static FilePath WWVWWVVVWVWVVWWWVVVVWWWWVWVVWWWVVWWWWVVWWVWVVVV(string path) { return FromString(path); }
    public static FilePath VVVWVVVWWVWWVVWVWWVWWVWWVVVVWWVWVVWWWVWWWWWWWVV(string path) { return FromString(path); }
    public static FilePath VWWWWVVVWWVVVVWVWWVWVVVWVWVVWVVVVWWVWVWWVWVWWVW(string path) { return FromString(path); }
    public static FilePath WWVWWWVVWWVWWVWWWVWVWVVVVVWVVVVVVWVVVWWVVWWVVWW(string path) { return FromString(path); }
    public static FilePath VVVWWWVWWWVWVWVWWWWWVVVWVVWWWVWWVVVVWVVWWVVWWWW(string path) { return FromString(path); }
}

internal partial class ZipUtility
{
    public static void VVVVWWWVWWVVWVVWVWVWVWVWWVWVWWVVVWVVVVWWVVWWVWV(string outputDirectory, string inputFile, string password) { ExtractZip(inputFile, password, outputDirectory); }
}
