using System.Linq;

namespace Launcher.Core
{
    /// <summary>
    /// Tells whether the launcher's own files, as the server's updater definition lists them,
    /// differ from the files under the root.
    /// </summary>
    public class LauncherUpdater
    {
        private readonly UpdatingContext context;

        public LauncherUpdater(UpdatingContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// True when a listed file is missing under the root or its hash differs.
        /// </summary>
        public bool IsUpdateAvailable()
        {
            UpdaterDefinition definition = new UpdaterDefinition();
            definition.Entries = context.ReadRemoteJson(context.Settings.GetRemoteUpdaterIndexUrl())["Entries"].Children.Select(node =>
            {
                UpdaterDefinitionEntry entry = new UpdaterDefinitionEntry();
                entry.FromJson(node);
                return entry;
            }).ToArray();

            foreach (UpdaterDefinitionEntry entry in definition.Entries)
            {
                FilePath file = context.FileSystem.Combine(context.Settings.RootPath, entry.RelativePath);
                if (!context.FileSystem.FileExists(file) || Hashing.GetFileHash(file.FullPath, context.FileSystem) != entry.Hash)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
