using Launcher.Core.Versioning;

namespace Launcher.Core
{
    /// <summary>
    /// Entry in the patch index, mapping an installed version to its target.
    /// </summary>
    [System.Serializable]
    public class PatchIndexEntry
    {
        public Version From;
        public Version To;

        /// <summary>
        /// Parameterless constructor leaves From and To null until assigned.
        /// </summary>
        public PatchIndexEntry()
        {
        }
    }
}
