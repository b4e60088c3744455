/*
 * Writes the installed version's text to version.txt in the game folder. The builder sets the
 * path, file system and logger, and Save writes the file and then logs.
 */
namespace Launcher.Core
{
    /// <summary>
    /// The file in the game folder that holds the installed version's text.
    /// </summary>
    internal sealed class VersionFile
    {
        public const string FileName = "version.txt";

        public string Text;
        public FilePath Path;
        public DownloaderHelper FileSystem;
        public Logger Logger;

        public static void Save(VersionFile file)
        {
            // If WriteAllText throws, the log line is never written, so a logged save means the
            // write returned.
            file.FileSystem.WriteAllText(file.Path, file.Text);
            file.Logger.Info("Saved the installed version " + file.Text);
        }
    }

    internal static class VersionFileBuilder
    {
        public static VersionFile Build(string text, DownloaderHelper fileSystem, Logger logger, string gamePath)
        {
            return new VersionFile { Text = text, Path = fileSystem.Combine(gamePath, VersionFile.FileName), FileSystem = fileSystem, Logger = logger };
        }
    }
}
