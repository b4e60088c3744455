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

        /// <summary>
        /// FromJson reads these same keys back.
        /// </summary>
        public JSONNode ToJson()
        {
            JSONObject entry = new JSONObject();
            entry.Add("From", new JSONString(From.ToString()));
            entry.Add("To", new JSONString(To.ToString()));
            return entry;
        }

        /// <summary>
        /// A missing key leaves that version as it was.
        /// </summary>
        public void FromJson(JSONNode node)
        {
            if (node.HasKey("From")) From = new Version(node["From"].Value);
            if (node.HasKey("To")) To = new Version(node["To"].Value);
        }
    }
}
