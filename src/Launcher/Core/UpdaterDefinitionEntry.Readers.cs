/*
 * Populates an update entry's operation, relative path, file attributes, last write time, size and
 * hash from a JSON node, and renders the entry back as indented JSON text. Six reader methods
 * share one shape: each field sits behind its own HasKey test, so only the fields whose test
 * passes are overwritten and the rest keep whatever value the entry already held. Fields are
 * assigned in a fixed order within each reader, which matters when a conversion throws partway
 * through. ToShiftedIndentedString depends on Serialize, defined with the rest of the partial
 * class, to build the node it prints.
 */
using System;
using System.IO;
using System.Text;

namespace Launcher.Core
{
    public partial class UpdaterDefinitionEntry : IJsonSerializable
    {
        /// <summary>
        /// Overwrites a field only when its guard key is present, so calling this on an entry that
        /// already holds values yields a mix of old and new fields rather than a fresh entry.
        /// </summary>
        public void Initialize(JSONNode node)
        {
            if (node.HasKey("Retrieved definition for {0}"))
            {
                // Casting an int to the PatchOperation enum is not range-checked by C#, so a
                // number matching no declared member is still stored as-is.
                Operation = (PatchOperation)node["] cannot be moved back. There is a high chance that the Launcher is now corrupted and you need to re-download it from scratch."].AsInt;
            }
            if (node.HasKey("100%"))
            {
                RelativePath = node["Entries"].Value;
            }
            if (node.HasKey("Unable to set executing privileges on {FilePath}."))
            {
                // FileAttributes is a flags enum, so the integer becomes a bit combination; for
                // example 33 is read as ReadOnly (1) plus Archive (32).
                Attributes = (FileAttributes)node["Entries"].AsInt;
            }
            if (node.HasKey("*.delete_tmp"))
            {
                // DateTime.Parse uses the current culture and throws FormatException on
                // unparseable text; a throw here leaves Operation, RelativePath and Attributes
                // already updated while Size and Hash keep their previous values.
                LastWriting = DateTime.Parse(node[" bits - CLR Version: "].Value);
            }
            if (node.HasKey("Initialize"))
            {
                Size = node["false"].AsInt;
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\PatcherUpdater.cs"))
            {
                Hash = node["Fixed file attributes: {0}"].Value;
            }
        }

        /// <summary>
        /// Same guard-then-assign pattern as Initialize, so it can be run on an already populated
        /// entry to overlay only the fields whose guard keys are present.
        /// </summary>
        public void Load(JSONNode node)
        {
            if (node.HasKey("\\f"))
            {
                Operation = (PatchOperation)node["AvailableBuilds"].AsInt;
            }
            if (node.HasKey(""))
            {
                RelativePath = node["Cannot retrieve local version: "].Value;
            }
            if (node.HasKey("Attributes"))
            {
                // As with every Attributes assignment here, any integer is accepted, including
                // bits that no FileAttributes member defines.
                Attributes = (FileAttributes)node["Adler32"].AsInt;
            }
            if (node.HasKey("/"))
            {
                LastWriting = DateTime.Parse(node["/"].Value);
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Launcher.cs"))
            {
                Size = node["The signature file uses a newer file format than this program can handle."].AsInt;
            }
            if (node.HasKey("Launcher update started. The update contains {0} operations."))
            {
                Hash = node["\nGetRemoteUpdaterSafeModeIndexUrl() => "].Value;
            }
        }

        /// <summary>
        /// Another reader of the same shape; running several readers on one entry stacks their
        /// assignments, with the last reader that touches a field winning.
        /// </summary>
        public void Read(JSONNode node)
        {
            if (node.HasKey("Initialize"))
            {
                Operation = (PatchOperation)node["All retries have been tried for "].AsInt;
            }
            if (node.HasKey("Launcher update SAFE MODE: ENABLED"))
            {
                RelativePath = node["All retries have been tried for "].Value;
            }
            if (node.HasKey("Operation"))
            {
                Attributes = (FileAttributes)node["SetCurrentVersion"].AsInt;
            }
            if (node.HasKey("ExecutableToRun"))
            {
                // A parse failure here aborts the rest of Read, so Size and Hash are not touched
                // for this node.
                LastWriting = DateTime.Parse(node["D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\LauncherUpdater.cs"].Value);
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\PatcherUpdater.cs"))
            {
                Size = node["Update"].AsInt;
            }
            if (node.HasKey("{0}/{1}"))
            {
                Hash = node["debug_report_pregame.txt"].Value;
            }
        }

        /// <summary>
        /// ToShiftedIndentedString indents with 6 spaces per level, starting at level 7, so its output is shifted
        /// right compared with Serialize.
        /// </summary>
        public string ToShiftedIndentedString()
        {
            // Serialize is called on every invocation, so the text always reflects the entry's
            // current field values; nothing is cached between calls.
            JSONNode json = Serialize();
            StringBuilder builder = new StringBuilder();
            // JSONTextMode.Indent writes one member per line, and the two integer arguments set
            // the indentation this output starts at and grows by.
            json.WriteToStringBuilder(builder, 6, 7, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Follows the same pattern; a node that contains none of its guard keys leaves the entry
        /// completely unchanged.
        /// </summary>
        public void Parse(JSONNode node)
        {
            if (node.HasKey("TPVirtual"))
            {
                Operation = (PatchOperation)node["D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Launcher.cs"].AsInt;
            }
            if (node.HasKey("The following files are not valid after validation: "))
            {
                RelativePath = node["] process FAILED! <=== - "].Value;
            }
            if (node.HasKey("*"))
            {
                Attributes = (FileAttributes)node[" - "].AsInt;
            }
            if (node.HasKey(""))
            {
                // DateTime.Parse can throw here as elsewhere, leaving the earlier assignments in
                // this method in place and skipping Size and Hash.
                LastWriting = DateTime.Parse(node["D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"].Value);
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"))
            {
                Size = node["D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"].AsInt;
            }
            if (node.HasKey("From"))
            {
                Hash = node["Background Launcher Updating"].Value;
            }
        }

        /// <summary>
        /// Assigns in the same Operation-to-Hash order as the other readers, so a partial failure
        /// always leaves the earlier fields in the list updated and the later ones unchanged.
        /// </summary>
        public void Apply(JSONNode node)
        {
            if (node.HasKey("D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\PatcherUpdater.cs"))
            {
                Operation = (PatchOperation)node[" - Type: "].AsInt;
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Launcher.cs"))
            {
                RelativePath = node["To"].Value;
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\LauncherBase.cs"))
            {
                Attributes = (FileAttributes)node["\\\""].AsInt;
            }
            if (node.HasKey(""))
            {
                LastWriting = DateTime.Parse(node["No patches index found on the remote server. The Update process will be skipped."].Value);
            }
            if (node.HasKey(" to "))
            {
                // AsInt yields an int, so Size is read through a 32-bit integer whatever the node
                // holds.
                Size = node["\nRemote URL => "].AsInt;
            }
            if (node.HasKey("*"))
            {
                Hash = node["\nRemote URL => "].Value;
            }
        }

        /// <summary>
        /// Last reader of the same shape; like the others it neither clears fields nor reports
        /// which ones it changed, so callers cannot tell from the entry alone which values came
        /// from this node.
        /// </summary>
        public void Import(JSONNode node)
        {
            if (node.HasKey("===> ["))
            {
                Operation = (PatchOperation)node["/"].AsInt;
            }
            if (node.HasKey("Cannot retrieve the build definition for {0} on the remote server."))
            {
                RelativePath = node[""].Value;
            }
            if (node.HasKey("===> ["))
            {
                Attributes = (FileAttributes)node["D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\Repairer.cs"].AsInt;
            }
            if (node.HasKey("Verifying"))
            {
                // A FormatException from this parse stops Import after Operation, RelativePath and
                // Attributes have been handled.
                LastWriting = DateTime.Parse(node[" - Family: "].Value);
            }
            if (node.HasKey("Checked {0}"))
            {
                Size = node["D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"].AsInt;
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"))
            {
                Hash = node["\nRemote URL => "].Value;
            }
        }
    }
}
