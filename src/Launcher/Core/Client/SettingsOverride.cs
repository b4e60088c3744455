using System;
using UnityEngine;

namespace Launcher.Core.Client
{
    /// <summary>
    /// This class overrides the `settings.json` parameters for current SDK. This allows the
    /// SDK to be client and game agnostic. Set the attributes what override the original
    /// values from `settings.json` before to perform the SDK initialization.
    /// </summary>
    [Serializable]
    public class SettingsOverride : IJsonSerializable
    {
        #region Fields and properties
        /// <summary>
        /// If true, it enables the debug mode, otherwise it uses the normal mode.
        /// This will override even the `settings.json`.
        /// </summary>
        public bool DebugMode
        {
            get => debugMode;
            set => debugMode = value;
        }

        /// <summary>
        /// If true, the <code>PatcherUpdater</code> will be launched also when the updates are skipped.
        /// </summary>
        public bool PatcherUpdaterSafeMode
        {
            get => patcherUpdaterSafeMode;
            set => patcherUpdaterSafeMode = value;
        }
        #endregion
        /// <summary>
        /// Both switches default to false, so a new instance enables neither mode until set or
        /// loaded.
        /// </summary>
        private bool debugMode = false;
        private bool patcherUpdaterSafeMode = false;

        public SettingsOverride()
        {
        }

        #region Serialization
        /// <summary>
        /// These key names must match the ones FromJson checks, or a saved value will not load
        /// back.
        /// </summary>
        public JSONNode ToJson()
        {
            JSONObject node = new JSONObject();
            node.Add("DebugMode", new JSONBool(DebugMode));
            node.Add("PatcherUpdaterSafeMode", new JSONBool(PatcherUpdaterSafeMode));
            return node;
        }

        /// <summary>
        /// Only keys present in the node are applied. A missing key keeps the field's current
        /// value, so loading an empty object leaves both switches unchanged (false on a new
        /// instance).
        /// </summary>
        public void FromJson(JSONNode node)
        {
            if (node.HasKey("DebugMode"))
            {
                DebugMode = node["DebugMode"].AsBool;
            }

            if (node.HasKey("PatcherUpdaterSafeMode"))
            {
                PatcherUpdaterSafeMode = node["PatcherUpdaterSafeMode"].AsBool;
            }
        }

        public string ToJsonString()
        {
            JSONNode node = ToJson();
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 2, 2, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Indented output is for reading. ToJsonString gives the compact form of the same keys.
        /// </summary>
        public string ToDebugString()
        {
            JSONNode node = ToJson();
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 5, 4, JSONTextMode.Indent);
            return builder.ToString();
        }

        #endregion
    }
}
