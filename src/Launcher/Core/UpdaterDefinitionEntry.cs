/*
 * Converts an updater entry, the inherited file fields plus a patch operation, to and from JSON
 * nodes and text. The reader methods, DeserializeEntry, ReadJson and LoadJson, each fill a field
 * only after a HasKey check, so a field keeps its current value when its check fails. The writer
 * methods, SerializeEntry and WriteJson, build a new JSONObject, storing enums and the size as
 * numbers and the other fields as strings. The text helpers render a node as indented or compact
 * text.
 */
using System;
using System.IO;
using System.Text;

namespace Launcher.Core
{
    [Serializable]
    public partial class UpdaterDefinitionEntry : BuildDefinitionEntry
    {
        /// <summary>
        /// Stored in JSON as a number: it is written through an int cast and read back through
        /// AsLong and a cast to the enum.
        /// </summary>
        public PatchOperation Operation;
        
        /// <summary>
        /// Renders the node returned by ToJson as indented text.
        /// </summary>
        public string ToIndentedString()
        {
            JSONNode f = ToJson();
            StringBuilder e = new StringBuilder();
            // In indented mode, the two numbers are the starting indentation and the step added at
            // each nesting level.
            f.WriteToStringBuilder(e, 6, 3, JSONTextMode.Indent);
            return e.ToString();
        }

        /// <summary>
        /// Renders the output of WriteJson as single-line text; this is the only method shown that
        /// calls a writer method.
        /// </summary>
        public string ToCompactString()
        {
            JSONNode f = WriteJson();
            StringBuilder e = new StringBuilder();
            // In compact mode, the indentation arguments have no visible effect on the text.
            f.WriteToStringBuilder(e, 7, 8, JSONTextMode.Compact);
            return e.ToString();
        }

        /// <summary>
        /// Reads each field only when its guard key is present. Fields whose guard fails are left
        /// unchanged, so reading into a reused entry can mix old and new values.
        /// </summary>
        public void DeserializeEntry(JSONNode node)
        {
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\Updater.cs"))
            {
                // AsLong converts the node to a number, and the cast to the enum accepts any
                // value, including one the enum does not define.
                Operation = (PatchOperation)node[" - Version: "].AsLong;
            }
            if (node.HasKey("Tried to download [{0}] for [{1}] times, but failed."))
            {
                RelativePath = node["Download canceled."].Value;
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\Repairer.cs"))
            {
                // FileAttributes is a flags enum, so the stored number can hold several attribute
                // bits combined.
                Attributes = (FileAttributes)node["DownloadEx"].AsLong;
            }
            if (node.HasKey("\\r"))
            {
                // DateTime.Parse throws a FormatException on text it cannot read, which stops the
                // rest of this read.
                LastWriting = DateTime.Parse(node["BravoZo"].Value);
            }
            if (node.HasKey("+x \""))
            {
                Size = node["D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"].AsLong;
            }
            if (node.HasKey("\nRemote URL => "))
            {
                Hash = node["Unable to set executing privileges on {FilePath}."].Value;
            }
        }

        /// <summary>
        /// Builds a new object on each call, so changes made to the returned node do not affect the
        /// entry.
        /// </summary>
        public JSONNode SerializeEntry()
        {
            JSONObject e = new JSONObject();
            e.Add("ProcessJob", new JSONNumber((int)Operation));
            e.Add("DeleteOldFile", new JSONString(RelativePath));
            e.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs", new JSONNumber((int)Attributes));
            // The date is written as text using a custom format string, so reading it back depends
            // on DateTime.Parse accepting that format.
            e.Add("To", new JSONString(LastWriting.ToString("ExecutableToRun")));
            // Size is written from its numeric value directly, without the int cast used for the
            // enums.
            e.Add("url", new JSONNumber(Size));
            e.Add(" have been replaced.", new JSONString(Hash));
            return e;
        }

        /// <summary>
        /// Uses the same guarded pattern as DeserializeEntry, with its own set of keys.
        /// </summary>
        public void ReadJson(JSONNode node)
        {
            if (node.HasKey("No updater definition found. The Launcher cannot be validated or updated."))
            {
                Operation = (PatchOperation)node[""].AsLong;
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"))
            {
                RelativePath = node["\n\nThe most likely reason for this is an\nAnti-Virus Scanner or Firewall running on your computer\nthat is blocking GalsaRix Virtual from running.\n\nPlease add GalsaRix Virtual as a trusted application, and try again."].Value;
            }
            if (node.HasKey("The rolling checksum algorithm '{0}' is not supported in this version of Octodiff"))
            {
                Attributes = (FileAttributes)node["LastWriting"].AsLong;
            }
            if (node.HasKey("_"))
            {
                LastWriting = DateTime.Parse(node["D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\Utilities\\ValidatorHelper.cs"].Value);
            }
            if (node.HasKey("Context is set to dirty: updater restart required. The files "))
            {
                Size = node["Update context points to "].AsLong;
            }
            if (node.HasKey(""))
            {
                Hash = node["Download"].Value;
            }
        }

        /// <summary>
        /// Uses the same guarded pattern again, with its own set of keys. Numeric fields go through
        /// AsLong, and the date goes through DateTime.Parse.
        /// </summary>
        public void LoadJson(JSONNode node)
        {
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"))
            {
                Operation = (PatchOperation)node["Re-downloading invalid files - attempt {0}"].AsLong;
            }
            if (node.HasKey("."))
            {
                RelativePath = node["===> ["].Value;
            }
            if (node.HasKey("Update"))
            {
                Attributes = (FileAttributes)node["A restart is needed!"].AsLong;
            }
            if (node.HasKey("Cannot find file download location"))
            {
                LastWriting = DateTime.Parse(node["["].Value);
            }
            if (node.HasKey(".temp.delete_me"))
            {
                Size = node["SetCurrentVersion"].AsLong;
            }
            if (node.HasKey("{0}{1}{2}"))
            {
                Hash = node["] process FAILED! <=== - "].Value;
            }
        }

        /// <summary>
        /// This writer's output is the node that ToCompactString turns into text.
        /// </summary>
        public JSONNode WriteJson()
        {
            JSONObject e = new JSONObject();
            e.Add("Initialize", new JSONNumber((int)Operation));
            e.Add("No patches index found on the remote server. The Update process will be skipped.", new JSONString(RelativePath));
            e.Add("debug_report_launcher.txt", new JSONNumber((int)Attributes));
            e.Add("Initialize", new JSONString(LastWriting.ToString("LastWriting")));
            e.Add("To", new JSONNumber(Size));
            e.Add("input", new JSONString(Hash));
            return e;
        }

        /// <summary>
        /// Indents the node returned by Serialize, starting at indentation 2 with a step of 0.
        /// </summary>
        public string ToJsonText()
        {
            JSONNode f = Serialize();
            StringBuilder e = new StringBuilder();
            f.WriteToStringBuilder(e, 2, 0, JSONTextMode.Indent);
            return e.ToString();
        }
    }
}
