/*
 * Moves one build definition entry between its members and JSON nodes. Two readers fill
 * RelativePath, Size, LastWriting, Hash and Attributes from a node, and Serialize2 builds a node
 * from those same members. The ToJsonString methods turn the node from ToJson into text. The text
 * methods differ only in the indent numbers and text mode they hand to WriteToStringBuilder. In
 * each reader, a key is tested with HasKey before its value is taken.
 */
using System;
using System.IO;
using System.Text;

namespace Launcher.Core
{
    public partial class BuildDefinitionEntry : IJsonSerializable
    {
        /// <summary>
        /// Same defaults as Deserialize. Size and Attributes are again untouched when their keys
        /// are absent, so reusing an instance can carry over old values.
        /// </summary>
        public void Deserialize2(JSONNode node)
        {
            // When the tested key is absent, RelativePath is cleared, so a path from an earlier
            // read never survives.
            if (node.HasKey("\nGetRemoteBuildsIndexUrl() => "))
            {
                RelativePath = node["CreateBackupForOldLauncherFiles"].Value;
            }
            else
            {
                RelativePath = string.Empty;
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\BackgroundLauncherUpdater.cs"))
            {
                Size = node["Hash"].AsLong;
            }
            // DateTime.Parse follows the current culture and throws FormatException on text it
            // cannot read, including an empty value. A present key with a bad date therefore stops
            // the read after RelativePath and Size are already set.
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"))
            {
                LastWriting = DateTime.Parse(node["Cannot retrieve local version: "].Value);
            }
            else
            {
                LastWriting = DateTime.MinValue;
            }
            if (node.HasKey(" - "))
            {
                Hash = node["{0,6}:{1,6} |{2,20}| {3}"].Value;
            }
            else
            {
                Hash = string.Empty;
            }
            // This is the same key that gates LastWriting, so Attributes is read exactly when a
            // time was read.
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"))
            {
                // The cast accepts any int as it is, whether or not it names defined flags; 3, for
                // example, becomes ReadOnly | Hidden.
                Attributes = (FileAttributes)node["Downloading {0}"].AsInt;
            }
        }

        /// <summary>
        /// Same pattern as the other readers: empty string or MinValue for missing path, hash and
        /// time, and no change to Size or Attributes.
        /// </summary>
        public void Deserialize3(JSONNode node)
        {
            if (node.HasKey(""))
            {
                RelativePath = node["."].Value;
            }
            else
            {
                RelativePath = string.Empty;
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\BackgroundLauncherUpdater.cs"))
            {
                Size = node["To"].AsLong;
            }
            // Unlike Deserialize2, here the time and Attributes are gated by different keys, so
            // either can be read without the other.
            if (node.HasKey("WorkingDirectory="))
            {
                // As in Deserialize2, a present key whose text is no date throws, and the earlier
                // assignments stay in place.
                LastWriting = DateTime.Parse(node["Size"].Value);
            }
            else
            {
                LastWriting = DateTime.MinValue;
            }
            if (node.HasKey("] process INCOMPLETE: restart is needed! <==="))
            {
                Hash = node[" in "].Value;
            }
            else
            {
                Hash = string.Empty;
            }
            if (node.HasKey("ValidateLocalFiles"))
            {
                Attributes = (FileAttributes)node["D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"].AsInt;
            }
        }

        public string ToJsonString1()
        {
            // ToJson is called on every use, so the text shows the members as they are at call
            // time. Each method uses its own builder, so calls share no state.
            JSONNode node = ToJson();
            var builder = new StringBuilder();
            // Compact mode writes no line breaks, so the output fits on one line.
            node.WriteToStringBuilder(builder, 4, 6, JSONTextMode.Compact);
            return builder.ToString();
        }

        public string ToJsonString2()
        {
            JSONNode node = ToJson();
            var builder = new StringBuilder();
            // In compact mode the indent numbers have no effect, so for the same node this gives
            // the same text as ToJsonString1, 4, 5 and 6.
            node.WriteToStringBuilder(builder, 8, 1, JSONTextMode.Compact);
            return builder.ToString();
        }

        public string ToJsonString3()
        {
            JSONNode node = ToJson();
            var builder = new StringBuilder();
            // Indent mode spreads members over several lines, so the output is larger than the
            // compact forms.
            node.WriteToStringBuilder(builder, 0, 5, JSONTextMode.Indent);
            // With indent 0 and step 5, a one-member object such as {"a":1} comes out as an
            // opening brace, a line of five spaces followed by "a" : 1, and a closing brace at
            // column 0. Each nesting level adds five more spaces.
            return builder.ToString();
        }

        public string ToJsonString4()
        {
            JSONNode node = ToJson();
            var builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 0, 5, JSONTextMode.Compact);
            return builder.ToString();
        }

        public string ToJsonString5()
        {
            JSONNode node = ToJson();
            var builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 0, 6, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Writes the same five members as Serialize, each under its own key.
        /// </summary>
        public JSONNode Serialize2()
        {
            var node = new JSONObject();
            node.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs", new JSONString(RelativePath));
            // Size is a long passed as a double, so values above 2^53 lose precision:
            // 9007199254740993 is written as 9007199254740992.
            node.Add("", new JSONNumber(Size));
            node.Add("RelativePath", new JSONString(LastWriting.ToString("=")));
            node.Add("\nGetRemoteUpdaterSafeModeIndexUrl() => ", new JSONString(Hash));
            // Attributes is written as its int value, so ReadOnly | Hidden becomes 3, which the
            // readers cast back through AsInt.
            node.Add(" generated an exception.", new JSONNumber((int)Attributes));
            return node;
        }

        public string ToJsonString6()
        {
            JSONNode node = ToJson();
            var builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 4, 3, JSONTextMode.Compact);
            return builder.ToString();
        }
    }
}
