/*
 * Converts a build entry's five properties (relative path, size, last write time, hash and file
 * attributes) to and from a flat JSON object. ToJson and FromJson use one shared key set, store
 * the time as "u" text and store the attributes as an integer, so each reads what the other
 * writes. Every ToJsonString variant serialises the object from ToJson through
 * WriteToStringBuilder, and they differ only in the two numbers and the text mode they pass. The
 * other FromJson and ToJson variants handle the same five properties under other keys. Each reader
 * resets path, time and hash when their tested key is absent and leaves size and attributes
 * untouched.
 */
using System;
using System.IO;
using System.Text;

namespace Launcher.Core
{
    public partial class BuildDefinitionEntry
    {
        /// <summary>
        /// Fills this entry from a parsed JSON node, under the keys ToJson writes. A missing path,
        /// time or hash falls back to an empty or minimum value, but a missing size or attributes
        /// field leaves the current value in place, so reusing an instance can carry old values
        /// over.
        /// </summary>
        public void FromJson(JSONNode node)
        {
            if (node.HasKey("RelativePath"))
            {
                RelativePath = node["RelativePath"].Value;
            }
            else
            {
                RelativePath = string.Empty;
            }
            if (node.HasKey("Size"))
            {
                // AsLong keeps the full 64-bit range, so a size such as 5000000000 bytes is not
                // cut down to an int.
                Size = node["Size"].AsLong;
            }
            if (node.HasKey("LastWriting"))
            {
                // The "u" text that ToJson writes is read back as UTC. A FormatException from text
                // it cannot read is not caught here, so one bad timestamp stops the whole read.
                LastWriting = DateTime.Parse(node["LastWriting"].Value, null, System.Globalization.DateTimeStyles.AdjustToUniversal);
            }
            else
            {
                // DateTime.MinValue stands for an unknown time, and it compares earlier than any
                // timestamp that can be parsed.
                LastWriting = DateTime.MinValue;
            }
            if (node.HasKey("Hash"))
            {
                Hash = node["Hash"].Value;
            }
            else
            {
                Hash = string.Empty;
            }
            if (node.HasKey("Attributes"))
            {
                // The integer is cast straight back to the enum, so 33 reads as ReadOnly | Archive
                // (1 + 32), and bits with no named flag are kept rather than rejected.
                Attributes = (FileAttributes)node["Attributes"].AsInt;
            }
        }

        /// <summary>
        /// Builds a flat object with five fields, under the keys FromJson reads. Attributes is
        /// written as its integer value, so the matching reader must cast it back.
        /// </summary>
        public JSONNode ToJson()
        {
            JSONObject json = new JSONObject();
            json.Add("RelativePath", new JSONString(RelativePath));
            // Size goes out as a JSON number rather than a string, which matches the AsLong read
            // in FromJson.
            json.Add("Size", new JSONNumber(Size));
            // The "u" format writes the time with a trailing Z, so it should already be in UTC.
            json.Add("LastWriting", new JSONString(LastWriting.ToString("u")));
            json.Add("Hash", new JSONString(Hash));
            // The flags are written as one number, so ReadOnly | Archive is stored as 33 and read
            // back by the cast in FromJson.
            json.Add("Attributes", new JSONNumber((int)Attributes));
            return json;
        }

        /// <summary>
        /// Returns the object from ToJson as compact text, passing 8 and 1 as
        /// WriteToStringBuilder's two numeric arguments.
        /// </summary>
        public string ToJsonStringVariant2()
        {
            JSONNode node = ToJson();
            StringBuilder sb = new StringBuilder();
            node.WriteToStringBuilder(sb, 8, 1, JSONTextMode.Compact);
            return sb.ToString();
        }

        /// <summary>
        /// Follows the same defaulting pattern as FromJson but under other keys, and the key each
        /// branch tests is not always the key it then reads.
        /// </summary>
        public void FromJsonVariant2(JSONNode node)
        {
            if (node.HasKey("+x \""))
            {
                RelativePath = node["Downloading single file: "].Value;
            }
            else
            {
                RelativePath = string.Empty;
            }
            if (node.HasKey("Entries"))
            {
                Size = node["file:///"].AsLong;
            }
            if (node.HasKey("] process COMPLETED! <==="))
            {
                // This parse uses no AdjustToUniversal style, so the resulting time is not
                // converted to UTC the way FromJson converts it.
                LastWriting = DateTime.Parse(node["The patch "].Value);
            }
            else
            {
                LastWriting = DateTime.MinValue;
            }
            if (node.HasKey("The delta file appears to be corrupt."))
            {
                Hash = node["Cannot retrieve any new version..."].Value;
            }
            else
            {
                Hash = string.Empty;
            }
            if (node.HasKey("Hash"))
            {
                Attributes = (FileAttributes)node["The patch "].AsInt;
            }
        }

        /// <summary>
        /// Writes the same five values as ToJson in the same order, but under a different key set
        /// and with a custom format string for the time.
        /// </summary>
        public JSONNode ToJsonVariant2()
        {
            JSONObject json = new JSONObject();
            json.Add("GetLocalFiles", new JSONString(RelativePath));
            json.Add("Update", new JSONNumber(Size));
            json.Add("{0}:{1}", new JSONString(LastWriting.ToString("The read operation from the resource {0} has an unexpected size. Expected: {1} - Actual: {2}")));
            json.Add("Attributes", new JSONString(Hash));
            json.Add("RelativePath", new JSONNumber((int)Attributes));
            return json;
        }

        /// <summary>
        /// Compact text from ToJson, the same as the other compact variants apart from the numbers
        /// 3 and 1 it passes through.
        /// </summary>
        public string ToJsonStringVariant3()
        {
            JSONNode node = ToJson();
            StringBuilder sb = new StringBuilder();
            node.WriteToStringBuilder(sb, 3, 1, JSONTextMode.Compact);
            return sb.ToString();
        }

        /// <summary>
        /// Uses the same reset-or-keep pattern as FromJson under yet another key set. The time is
        /// parsed without a UTC adjustment, and the hash branch tests an empty key.
        /// </summary>
        public void FromJsonVariant3(JSONNode node)
        {
            if (node.HasKey("Sorted {0} files in [{1}s]."))
            {
                RelativePath = node["Remote URL => "].Value;
            }
            else
            {
                RelativePath = string.Empty;
            }
            if (node.HasKey("AvailableBuilds"))
            {
                Size = node["hyper-v"].AsLong;
            }
            if (node.HasKey("+x \""))
            {
                LastWriting = DateTime.Parse(node["The following files are not valid after debug validation: "].Value);
            }
            else
            {
                LastWriting = DateTime.MinValue;
            }
            if (node.HasKey(""))
            {
                Hash = node["Updating file: {0}"].Value;
            }
            else
            {
                Hash = string.Empty;
            }
            if (node.HasKey("url"))
            {
                Attributes = (FileAttributes)node["100%"].AsInt;
            }
        }

        /// <summary>
        /// Compact text from ToJson, passing 2 and 7 as the two numeric arguments.
        /// </summary>
        public string ToJsonStringVariant4()
        {
            JSONNode node = ToJson();
            StringBuilder sb = new StringBuilder();
            node.WriteToStringBuilder(sb, 2, 7, JSONTextMode.Compact);
            return sb.ToString();
        }

        /// <summary>
        /// Compact text from ToJson, passing 1 and 8 as the two numeric arguments.
        /// </summary>
        public string ToJsonStringVariant5()
        {
            JSONNode node = ToJson();
            StringBuilder sb = new StringBuilder();
            node.WriteToStringBuilder(sb, 1, 8, JSONTextMode.Compact);
            return sb.ToString();
        }

        /// <summary>
        /// Uses the same reset-or-keep pattern as FromJson with different keys. The attributes
        /// branch reads the LastWriting key as an integer.
        /// </summary>
        public void FromJsonVariant4(JSONNode node)
        {
            if (node.HasKey("AvailableBuilds"))
            {
                RelativePath = node["Download"].Value;
            }
            else
            {
                RelativePath = string.Empty;
            }
            if (node.HasKey("Entries"))
            {
                Size = node["Update"].AsLong;
            }
            if (node.HasKey("{0}{1}{2}"))
            {
                LastWriting = DateTime.Parse(node["_"].Value);
            }
            else
            {
                LastWriting = DateTime.MinValue;
            }
            if (node.HasKey("No builds index found on remote server. The Repair process will be skipped. Problem reference: {0}"))
            {
                Hash = node["{0,6}:{1,6} |{2,20}| {3}"].Value;
            }
            else
            {
                Hash = string.Empty;
            }
            if (node.HasKey("LastWriting"))
            {
                Attributes = (FileAttributes)node["LastWriting"].AsInt;
            }
        }

        /// <summary>
        /// Writes the five values under its own keys, and RelativePath and Size are both added
        /// under the same key string. The time uses a custom format string.
        /// </summary>
        public JSONNode ToJsonVariant3()
        {
            JSONObject json = new JSONObject();
            json.Add("\nRemote URL => ", new JSONString(RelativePath));
            json.Add("\nRemote URL => ", new JSONNumber(Size));
            json.Add("UpdateRestartNeeded", new JSONString(LastWriting.ToString("Downloading single file: ")));
            json.Add(" vcore)\n", new JSONString(Hash));
            json.Add("true", new JSONNumber((int)Attributes));
            return json;
        }

        /// <summary>
        /// Writes the five values under another key set. Only the Attributes key matches ToJson,
        /// and it holds the same integer.
        /// </summary>
        public JSONNode ToJsonVariant4()
        {
            JSONObject json = new JSONObject();
            json.Add("Cannot decompress the SAFE MODE archive.", new JSONString(RelativePath));
            json.Add("===> [", new JSONNumber(Size));
            json.Add("RootPath => ", new JSONString(LastWriting.ToString("\nRemote URL => ")));
            json.Add("Download", new JSONString(Hash));
            json.Add("Attributes", new JSONNumber((int)Attributes));
            return json;
        }

        /// <summary>
        /// Unlike most of the string variants, this one requests Indent mode, passing 7 and 7 as
        /// the two numeric arguments.
        /// </summary>
        public string ToJsonStringVariant6()
        {
            JSONNode node = ToJson();
            StringBuilder sb = new StringBuilder();
            node.WriteToStringBuilder(sb, 7, 7, JSONTextMode.Indent);
            return sb.ToString();
        }

        /// <summary>
        /// Compact text from ToJson, passing 8 and 6 as the two numeric arguments.
        /// </summary>
        public string ToJsonStringVariant7()
        {
            JSONNode node = ToJson();
            StringBuilder sb = new StringBuilder();
            node.WriteToStringBuilder(sb, 8, 6, JSONTextMode.Compact);
            return sb.ToString();
        }

        /// <summary>
        /// Indented text from ToJson, passing 2 and 2 as the two numeric arguments.
        /// </summary>
        public string ToJsonStringVariant8()
        {
            JSONNode node = ToJson();
            StringBuilder sb = new StringBuilder();
            node.WriteToStringBuilder(sb, 2, 2, JSONTextMode.Indent);
            return sb.ToString();
        }
    }
}
