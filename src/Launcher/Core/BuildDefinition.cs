/*
 * Holds a build's entries and converts them to and from a JSON object with one "Entries" array,
 * handing each element to the entry's own ToJson or FromJson; ToJsonString turns the ToJson result
 * into indented text.
 */
using System;
using System.Text;

namespace Launcher.Core
{
    /// <summary>
    /// Lists the entries that make up a build and converts them to and from JSON.
    /// </summary>
    [Serializable]
    public class BuildDefinition : IJsonSerializable
    {
        public BuildDefinitionEntry[] Entries;

        public BuildDefinition()
        {
        }

        public JSONNode ToJson()
        {
            var node = new JSONObject();
            var entries = new JSONArray();

            // Entries must be assigned before this call, because a null array makes this foreach
            // throw.
            foreach (var entry in Entries)
            {
                entries.Add(entry.ToJson());
            }

            node.Add("Entries", entries);
            return node;
        }

        public void FromJson(JSONNode node)
        {
            if (node.HasKey("Entries"))
            {
                JSONArray entries = node["Entries"].AsArray;
                // The array is sized from the JSON array so entries keep their order: three
                // elements fill indices 0 to 2.
                Entries = new BuildDefinitionEntry[entries.Count];

                for (int i = 0; i < entries.Count; i++)
                {
                    JSONNode entryNode = entries[i];
                    var entry = new BuildDefinitionEntry();
                    entry.FromJson(entryNode);
                    Entries[i] = entry;
                }
                return;
            }

            // A missing key gives an empty array rather than null, so a later ToJson call still
            // works.
            Entries = new BuildDefinitionEntry[0];
        }

        public string ToJsonString()
        {
            JSONNode node = ToJson();
            var builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 2, 2, JSONTextMode.Indent);
            return builder.ToString();
        }
    }
}
