/*
 * Converts an update entry's six values (operation, relative path, file attributes, last write
 * time, size and hash) into SimpleJSON objects and reads them back. Each Wrap method builds a new
 * object from the current property values, and each uses its own key set and timestamp format.
 * ExtractString and ExtractErrorString turn two of these layouts into text. UpdateFromNode and
 * UpdateSafeModeFromNode work in the other direction: they copy values from a parsed node into the
 * properties, and each looks for its own keys. Enum values are stored as plain integers, and the
 * timestamp is stored as formatted text.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Launcher.Core
{
    public partial class UpdaterDefinitionEntry : IJsonSerializable
    {
        /// <summary>
        /// Creates a new object on each call, so a caller can change or nest the result without
        /// affecting other wrapped copies. The timestamp is written with DateTime.ToString and a
        /// custom format string.
        /// </summary>
        public JSONNode WrapInfo()
        {
            JSONObject result = new JSONObject();

            result.Add("Unable to start the application {0}. Reason: {1}", new JSONNumber((int) Operation));
            result.Add("null", new JSONString(RelativePath));
            // FileAttributes is a flags enum, so a combination is stored as one number. For
            // example, ReadOnly (1) plus Hidden (2) is written as 3, and casting 3 back restores
            // both flags.
            result.Add("00", new JSONNumber((int) Attributes));
            result.Add("Hash", new JSONString(LastWriting.ToString("Collected information on {0} local files.")));
            result.Add(".patch", new JSONNumber(Size));
            result.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\LauncherBase.cs", new JSONString(Hash));

            return result;
        }

        /// <summary>
        /// Holds the same six values as WrapInfo under different keys and a different timestamp
        /// format. ExtractErrorString turns this layout into text.
        /// </summary>
        public JSONNode WrapErrorInfo()
        {
            JSONObject result = new JSONObject();

            result.Add("TPVirtual", new JSONNumber((int) Operation));
            result.Add("*", new JSONString(RelativePath));
            result.Add("[{0}] with expected attributes of [{1}]. Found [{2}]", new JSONNumber((int) Attributes));
            result.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\Utilities\\ValidatorHelper.cs", new JSONString(LastWriting.ToString("]")));
            result.Add("DebugMode", new JSONNumber(Size));
            result.Add("=", new JSONString(Hash));

            return result;
        }

        /// <summary>
        /// Serializes the WrapInfo layout to JSON text with no line breaks.
        /// </summary>
        public string ExtractString()
        {
            JSONNode wrappedInfo = WrapInfo();

            StringBuilder stringBuilder = new StringBuilder();
            // In compact mode the two indent arguments have no visible effect, and the whole
            // object is written on one line.
            wrappedInfo.WriteToStringBuilder(stringBuilder, 8, 5, JSONTextMode.Compact);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Applies a parsed node to this entry. A property is set only when its key is present, so
        /// a node that lacks some keys leaves those properties at their current values instead of
        /// resetting them.
        /// </summary>
        public void UpdateFromNode(JSONNode node)
        {
            if (node.HasKey("*/*"))
            {
                // The long is cast straight to the enum with no range check, so a number that
                // matches no PatchOperation member is still stored unchanged.
                Operation = (PatchOperation) node["D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\BackgroundLauncherUpdater.cs"].AsLong;
            }
            
            if (node.HasKey("0B/s"))
            {
                RelativePath = node["HandleSafeModeUpdate"].Value;
            }
            
            if (node.HasKey(" generated an exception."))
            {
                Attributes = (FileAttributes) node["D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\IO\\Advanced\\Chunked\\ChunkedDownloader.IDownloader.cs"].AsLong;
            }

            if (node.HasKey("\nRemote URL => "))
            {
                // DateTime.Parse follows the current culture's conventions and throws
                // FormatException on unrecognized text. When it throws, the method stops, but
                // operation, path and attributes have already been assigned.
                LastWriting = DateTime.Parse(node["D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\IO\\Advanced\\Chunked\\ChunkedDownloader.IDownloader.cs"].Value);
            }

            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\BackgroundLauncherUpdater.cs"))
            {
                Size = node["*"].AsLong;
            }

            if (node.HasKey("Size"))
            {
                Hash = node["Update process started."].Value;
            }
        }

        /// <summary>
        /// Serializes the WrapErrorInfo layout as multi-line JSON.
        /// </summary>
        public string ExtractErrorString()
        {
            JSONNode wrappedInfo = WrapErrorInfo();

            StringBuilder stringBuilder = new StringBuilder();
            // Starts at indent 0 and adds 2 spaces per nesting level, so in this flat object each
            // key appears on its own line, indented by two spaces.
            wrappedInfo.WriteToStringBuilder(stringBuilder, 0, 2, JSONTextMode.Indent);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds another independent object from the same properties. Only the keys and the
        /// timestamp format differ from WrapInfo.
        /// </summary>
        public JSONNode WrapUpdateErrorInfo()
        {
            JSONObject result = new JSONObject();

            result.Add("PatcherUpdaterSafeMode => {0}\n", new JSONNumber((int) Operation));
            result.Add("The available disk space is -1, which is an invalid value. Probably this feature is not supported by your OS. Proceeding anyway...", new JSONString(RelativePath));
            result.Add("Operation", new JSONNumber((int) Attributes));
            result.Add("Operation", new JSONString(LastWriting.ToString("Tried to download [{0}] for [{1}] times, but failed. Reason: {2} - {3}")));
            result.Add("Device: ", new JSONNumber(Size));
            result.Add("The URL ", new JSONString(Hash));

            return result;
        }

        /// <summary>
        /// Follows the same pattern with a separate key set and date format, so its output is not
        /// interchangeable with the other layouts.
        /// </summary>
        public JSONNode WrapUpdateSafeInfo()
        {
            JSONObject result = new JSONObject();

            result.Add("Unable to start the application\n", new JSONNumber((int) Operation));
            result.Add("Building signatures", new JSONString(RelativePath));
            result.Add("IconIndex=0", new JSONNumber((int) Attributes));
            result.Add("debug_report_pregame.txt", new JSONString(LastWriting.ToString("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\IO\\Advanced\\Chunked\\ChunkedDownloader.IDownloader.cs")));
            result.Add("CleanAfterSafeModeUpdate", new JSONNumber(Size));
            result.Add("ERR", new JSONString(Hash));

            return result;
        }

        /// <summary>
        /// Mirrors UpdateFromNode with a different key set. The checks run from top to bottom, and
        /// each property is assigned only when its key exists. If the date parse fails, earlier
        /// properties keep their new values, while size and hash keep their old ones.
        /// </summary>
        public void UpdateSafeModeFromNode(JSONNode node)
        {
            if (node.HasKey("\""))
            {
                Operation = (PatchOperation) node["GetBuildDefinition"].AsLong;
            }
            
            if (node.HasKey("null"))
            {
                RelativePath = node["UpdateRestartNeeded"].Value;
            }
            
            if (node.HasKey("The following files are not valid after debug validation: "))
            {
                Attributes = (FileAttributes) node["Error downloading \"{0}\": {1}"].AsLong;
            }

            if (node.HasKey("The signature file appears to be corrupt."))
            {
                LastWriting = DateTime.Parse(node["MB\n"].Value);
            }

            if (node.HasKey("DeleteOldFile"))
            {
                Size = node["open"].AsLong;
            }

            if (node.HasKey("===> Debug Mode: ENABLED <==="))
            {
                Hash = node[" - "].Value;
            }
        }

        /// <summary>
        /// Builds another fresh object from the six current values, with its own keys and timestamp
        /// format.
        /// </summary>
        public JSONNode WrapUpdateSafeCleanInfo()
        {
            JSONObject result = new JSONObject();

            result.Add(".temp.delete_me", new JSONNumber((int) Operation));
            result.Add("[{0}] {1}", new JSONString(RelativePath));
            result.Add("[{0}] with expected size of [{1}]. Found [{2}]", new JSONNumber((int) Attributes));
            result.Add("+x \"", new JSONString(LastWriting.ToString("Downloading {0}")));
            result.Add("The server does not support chunked downloading. Consider using a different downloader.", new JSONNumber(Size));
            result.Add("Update context completed initialization.", new JSONString(Hash));

            return result;
        }

        /// <summary>
        /// Uses the same construction as the other Wrap methods. The property values, integer enum
        /// encoding and timestamp formatting are the same; only the key names and format string
        /// differ.
        /// </summary>
        public JSONNode WrapLockErrorInfo()
        {
            JSONObject result = new JSONObject();

            result.Add("/Contents/MacOS/", new JSONNumber((int) Operation));
            result.Add("Update", new JSONString(RelativePath));
            result.Add(" have been replaced.", new JSONNumber((int) Attributes));
            result.Add("CleanAfterSafeModeUpdate", new JSONString(LastWriting.ToString("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\BackgroundLauncherUpdater.cs")));
            result.Add("Unable to start the Launcher at ", new JSONNumber(Size));
            result.Add("Attributes", new JSONString(Hash));

            return result;
        }
    }
}
