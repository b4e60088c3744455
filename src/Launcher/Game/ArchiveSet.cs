using System.Collections.Generic;
using System.IO;
using Launcher.Utility;

namespace Launcher.Game
{
    /// <summary>
    /// The game archives mounted for reading; an entry is found as a file under a mounted folder.
    /// </summary>
    public class ArchiveSet
    {
        private readonly List<GameArchive> mounted = new List<GameArchive>();

        public void Mount(GameArchive archive)
        {
            mounted.Add(archive);
        }

        public void Unmount(GameArchive archive)
        {
            mounted.RemoveAll(other => other.Handle == archive.Handle);
        }

        /// <summary>
        /// The file at relativePath under folder, when a mounted folder holds it; null otherwise.
        /// </summary>
        public GameArchive GetEntry(string folder, string relativePath)
        {
            GameArchive file = GameArchive.FromFile(Path.Combine(folder, relativePath));
            bool underMounted = mounted.Exists(archive => file.Handle.StartsWith(archive.Handle + Path.DirectorySeparatorChar));
            return underMounted && File.Exists(file.Handle) ? file : null;
        }
    }
}
