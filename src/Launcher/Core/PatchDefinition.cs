/*
 * Holds a patch's metadata (source and target versions, hash, total size and per-file entries) and
 * converts it to and from JSON with SimpleJSON. Parse fills the fields from a node. ToJsonObject
 * writes them back under the same keys. RenderToJsonString turns that output into indented text.
 */
using Launcher.Core.Versioning;
using SimpleJSON;
using System;
using System.Collections.Generic;
using Version = Launcher.Core.Versioning.Version;

namespace Launcher.Core
{
    [Serializable]
    public class PatchDefinition : IJsonSerializable
    {
        public Version From;
        public Version To;
        public string Hash;
        public Int64 TotalSize;
        public List<PatchDefinitionEntry> Entries;

        public PatchDefinition()
        {
        }

        /// <summary>
        /// Scalar fields keep their previous values when a key is missing. Entries is always
        /// replaced, so a node without "Entries" yields an empty list rather than null.
        /// </summary>
        public void Parse(JSONNode o)
        {
            if (o.HasKey("From")) From = new Version(o["From"].Value);
            if (o.HasKey("To")) To = new Version(o["To"].Value);
            if (o.HasKey("Hash")) Hash = o["Hash"].Value;
            if (o.HasKey("TotalSize")) TotalSize = o["TotalSize"].AsLong;
            
            Entries = new List<PatchDefinitionEntry>();
            if (o.HasKey("Entries"))
            {
                JSONArray a = o["Entries"].AsArray;
                for (Int32 n = 0; n < a.Count; n++)
                {
                    JSONNode c = a[n];
                    var entry = new PatchDefinitionEntry();
                    entry.Parse(c);
                    Entries.Add(entry);
                }
            }
        }

        /// <summary>
        /// From, To and Entries must be set (for example by Parse), since a null one throws here.
        /// </summary>
        public JSONNode ToJsonObject()
        {
            var json = new JSONObject();
            json.Add("From", new JSONString(From.ToString()));
            json.Add("To", new JSONString(To.ToString()));
            json.Add("Hash", new JSONString(Hash));
            json.Add("TotalSize", new JSONNumber(TotalSize));

            var entries = new JSONArray();
            for (Int32 i = 0; i < Entries.Count; i++)
            {
                entries.Add(Entries[i].ToJsonObject());
            }
            json.Add("Entries", entries);

            return json;
        }

        public string RenderToJsonString()
        {
            var json = ToJsonObject();
            var builder = new System.Text.StringBuilder();
            json.WriteToStringBuilder(builder, 2, 2, JSONTextMode.Indent);

            return builder.ToString();
        }
    }
}
