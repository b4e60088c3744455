/*
 * Turns an updater entry's operation, relative path, file attributes, last write time, size and
 * hash into SimpleJSON nodes and text, and reads them back. Each ToJson method builds a fresh
 * JSONObject with one Add per value, storing enums as integers and the time as formatted text. The
 * ToJsonString methods render a node into a StringBuilder: most take the node from Serialize and
 * one takes it from ToJson2. They differ only in starting indent, indent step and text mode.
 * FromJson2 goes the other way and changes only the properties whose guard key is present.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;

using CalviTor.Patch.Core.Client;
using CalviTor.Patch.Core.Client.Patcher;
using CalviTor.Patch.Core.Client.IO;
using CalviTor.Patch.Core.IO;
using CalviTor.Patch.Core.Server;
using CalviTor.Patch.Core.Utilities;
using CalviTor.Patch.Core.History;
using CalviTor.Patch.Core.History.V2;
using CalviTor.Patch.Core.Server.Provider;

using Launcher.Core;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Launcher.Core
{
    public partial class UpdaterDefinitionEntry : IJsonSerializable
    {
        /// <summary>
        /// Builds a new object on every call, so a caller can change the result without touching
        /// this entry.
        /// </summary>
        public JSONNode ToJson()
        {
            JSONObject json = new JSONObject();
            // Operation is stored as the integer of its enum value, so a reader has to cast it
            // back to PatchOperation, as FromJson2 does.
            json.Add("Update context completed initialization.", new JSONNumber((int) Operation));
            json.Add("{0}.{1}.{2}", new JSONString(RelativePath));
            // Flags combine into one number: ReadOnly | Hidden is stored as 1 | 2 = 3.
            json.Add("0B/0B", new JSONNumber((int) Attributes));
            // The time is written with the given format string and the current culture, so the
            // text depends on both.
            json.Add(" in ", new JSONString(LastWriting.ToString("Attributes")));
            json.Add("DownloadEx", new JSONNumber(Size));
            json.Add("Size", new JSONString(Hash));
            return json;
        }

        public string ToJsonString()
        {
            // The node comes from Serialize, not from ToJson.
            JSONNode node = Serialize();
            StringBuilder builder = new StringBuilder();
            // In Compact mode SimpleJSON writes no line breaks or indentation, so the start 0 and
            // step 7 do not change the output.
            node.WriteToStringBuilder(builder, 0, 7, JSONTextMode.Compact);
            return builder.ToString();
        }

        public string ToJsonString2()
        {
            JSONNode node = Serialize();
            StringBuilder builder = new StringBuilder();
            // Compact mode ignores the values 1 and 4 here too, so for the same node this text
            // matches ToJsonString's.
            node.WriteToStringBuilder(builder, 1, 4, JSONTextMode.Compact);
            return builder.ToString();
        }

        public string ToJsonString3()
        {
            JSONNode node = Serialize();
            StringBuilder builder = new StringBuilder();
            // Indent mode puts each member on its own line: top-level members get 4 + 8 = 12
            // spaces and the closing brace gets 4.
            node.WriteToStringBuilder(builder, 4, 8, JSONTextMode.Indent);
            return builder.ToString();
        }

        public JSONNode ToJson2()
        {
            // Same properties and conversions as ToJson, but under other keys and with another
            // time format.
            JSONObject json = new JSONObject();
            json.Add("SetCurrentVersion", new JSONNumber((int) Operation));
            json.Add("Attributes", new JSONString(RelativePath));
            json.Add("Updating process FAILED!  Cannot find file download location", new JSONNumber((int) Attributes));
            json.Add("", new JSONString(LastWriting.ToString("Attributes")));
            json.Add(".exe", new JSONNumber(Size));
            json.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\PatcherUpdater.cs", new JSONString(Hash));
            return json;
        }

        public string ToJsonString4()
        {
            // Unlike the other string methods, this one renders ToJson2's node.
            JSONNode node = ToJson2();
            StringBuilder builder = new StringBuilder();
            // Start 8, step 1: top-level members get 8 + 1 = 9 spaces and the closing brace gets
            // 8.
            node.WriteToStringBuilder(builder, 8, 1, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Each property is set only when its guard key is present, and otherwise keeps its current
        /// value, so a partial object updates only some fields.
        /// </summary>
        public void FromJson2(JSONNode json)
        {
            if (json.HasKey("_"))
            {
                // AsLong reads the number and the cast turns it back into the enum; a number with
                // no named member still casts without error.
                Operation = (PatchOperation) json["Fixing file attributes: {0}"].AsLong;
            }

            if (json.HasKey("\nRemote URL => "))
            {
                RelativePath = json["D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\IO\\Advanced\\Chunked\\ChunkedDownloader.cs"].Value;
            }

            if (json.HasKey("Launcher update started. The update contains {0} operations."))
            {
                // Any combination of flag bits is accepted, so 3 comes back as ReadOnly | Hidden.
                Attributes = (FileAttributes) json["SHA1"].AsLong;
            }

            if (json.HasKey("ChunkedDownloader raised an error during the main loop:"))
            {
                // DateTime.Parse uses the current culture and throws FormatException on text it
                // cannot read, and the properties assigned above stay changed when it does.
                LastWriting = DateTime.Parse(json["All retries have been tried for "].Value);
            }

            if (json.HasKey(""))
            {
                Size = json["Downloading file: "].AsLong;
            }

            if (json.HasKey("Size"))
            {
                Hash = json["\n\n"].Value;
            }
        }

        public string ToJsonString5()
        {
            JSONNode node = Serialize();
            StringBuilder builder = new StringBuilder();
            // Compact again, so the start 0 and step 6 have no effect.
            node.WriteToStringBuilder(builder, 0, 6, JSONTextMode.Compact);
            return builder.ToString();
        }

        public JSONNode ToJson3()
        {
            // A third key set for the same values, with its own time format string.
            JSONObject json = new JSONObject();
            json.Add("Building signatures", new JSONNumber((int) Operation));
            json.Add("SetCurrentVersion", new JSONString(RelativePath));
            json.Add("/", new JSONNumber((int) Attributes));
            json.Add(" is not valid.", new JSONString(LastWriting.ToString("ValidateLocalFiles")));
            json.Add("The following files are not valid after validation: ", new JSONNumber(Size));
            json.Add("Updating ", new JSONString(Hash));
            return json;
        }

        public JSONNode ToJson4()
        {
            // A fourth key set; as in every builder here, Size goes in as a number and Hash as a
            // string.
            JSONObject json = new JSONObject();
            json.Add("Update process completed. Applied {0} patches with {1} operations.", new JSONNumber((int) Operation));
            json.Add("false", new JSONString(RelativePath));
            json.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\Updater.cs", new JSONNumber((int) Attributes));
            json.Add("LastWriting", new JSONString(LastWriting.ToString("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\IO\\Advanced\\Chunked\\ChunkedDownloader.cs")));
            json.Add("===> Debug Mode: ENABLED <===", new JSONNumber(Size));
            json.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\PatcherUpdater.cs", new JSONString(Hash));
            return json;
        }

        public string ToJsonString6()
        {
            JSONNode node = Serialize();
            StringBuilder builder = new StringBuilder();
            // This writes Serialize's node, the same node that ToJsonString2 and ToJsonString7
            // use. Only the layout differs: starting indent 0, step 7.
            node.WriteToStringBuilder(builder, 0, 7, JSONTextMode.Indent);
            return builder.ToString();
        }

        public JSONNode ToJson5()
        {
            JSONObject json = new JSONObject();
            json.Add("JSON Parse: Quotation marks seems to be messed up.", new JSONNumber((int) Operation));
            json.Add("] process INCOMPLETE: restart is needed! <===", new JSONString(RelativePath));
            json.Add("", new JSONNumber((int) Attributes));
            json.Add("", new JSONString(LastWriting.ToString("")));
            json.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\BackgroundLauncherUpdater.cs", new JSONNumber(Size));
            json.Add(" - Type: ", new JSONString(Hash));
            return json;
        }

        public string ToJsonString7()
        {
            JSONNode node = Serialize();
            StringBuilder builder = new StringBuilder();
            // Start 2, step 5: top-level members get 7 spaces and the closing brace gets 2.
            node.WriteToStringBuilder(builder, 2, 5, JSONTextMode.Indent);
            return builder.ToString();
        }
    }
}
