using System.IO;

namespace Launcher.Utility
{
    /// <summary>
    /// A file or a folder of the game's, by its full path.
    /// </summary>
    public class GameArchive
    {
        public readonly string Handle;

        private GameArchive(string path)
        {
            Handle = Path.GetFullPath(path);
        }

        public static GameArchive FromDirectory(string path)
        {
            return new GameArchive(path);
        }

        public static GameArchive FromFile(string path)
        {
            return new GameArchive(path);
        }
    }
}
