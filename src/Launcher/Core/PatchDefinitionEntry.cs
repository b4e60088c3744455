using System;

namespace Launcher.Core
{
    /// <summary>
    /// One file of a patch: the same six fields as an updater entry, read and written under the
    /// keys that Serialize and FromJson share, so an entry written here parses back unchanged.
    /// </summary>
    [Serializable]
    public class PatchDefinitionEntry : UpdaterDefinitionEntry
    {
        public new void Parse(JSONNode node)
        {
            FromJson(node);
        }

        public new JSONNode ToJsonObject()
        {
            return Serialize();
        }
    }
}
