/*
 * Holds two strings, an archive name and an executable to run, and converts them to and from
 * SimpleJSON nodes and text. ToJson writes both fields under keys equal to the field names, and
 * FromJson reads those same keys back, so that pair round-trips; ToJsonString4 and ToJsonString37
 * render that node as indented text. Each numbered ToJsonN builds a two-entry object from the same
 * fields under other literal keys, and each ToJsonStringN renders one of those builders with its
 * own indent numbers and text mode. Each numbered FromJsonN assigns the fields from other keys,
 * most of them testing one key and then reading a different one. The two public fields are the
 * only shared state, so no call order is required; a reader leaves a field as it was when that
 * field's gating key is absent.
 */
using System;
using System.Text;

namespace Launcher.Core
{
    /// <summary>
    /// The attribute lets serializers that honor [Serializable] persist an instance through its two
    /// public string fields, alongside the JSON conversions below.
    /// </summary>
    [Serializable]
    public class UpdaterSafeModeDefinition : IUpdaterDefinition
    {
        /// <summary>
        /// Plain public field with no validation. Every ToJsonN adds it as the first of its two
        /// entries, and a reader whose gating key is missing leaves it unchanged, which is null on
        /// a fresh instance.
        /// </summary>
        public string ArchiveName;
        /// <summary>
        /// Every builder adds this field as the second entry, after ArchiveName. That order matters
        /// when both entries share a key: the later Add wins, as in ToJson20.
        /// </summary>
        public string ExecutableToRun;

        /// <summary>
        /// Renders ToJson4 compactly. ToJsonString22 renders the same node in indented form.
        /// </summary>
        public string ToJsonString1()
        {
            JSONNode node = ToJson4();
            // Each ToJsonStringN makes a fresh builder, so nothing is cached or shared between
            // calls and each result reflects the fields at call time.
            StringBuilder builder = new StringBuilder();
            // The integer arguments are the starting indent and the per-level step. SimpleJSON's
            // object writer uses them only in Indent mode, so in Compact mode 5 and 6 have no
            // effect on the text.
            node.WriteToStringBuilder(builder, 5, 6, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Renders ToJson19 indented. ToJsonString16 renders the same node with a different indent
        /// pair.
        /// </summary>
        public string ToJsonString2()
        {
            JSONNode node = ToJson19();
            StringBuilder builder = new StringBuilder();
            // In Indent mode, each entry line is prefixed with indent plus step spaces, and the
            // closing brace with the indent alone. Here that is 8 + 6 = 14 spaces before each key
            // and 8 before the closing brace; the opening brace is never indented.
            node.WriteToStringBuilder(builder, 8, 6, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Renders ToJson20. Because that builder adds both values under one key, the text holds a
        /// single entry.
        /// </summary>
        public string ToJsonString3()
        {
            JSONNode node = ToJson20();
            StringBuilder builder = new StringBuilder();
            // Indent 5 with step 7 places the lone entry 12 spaces in and the closing brace 5
            // spaces in.
            node.WriteToStringBuilder(builder, 5, 7, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Each field is assigned only when its own gating key is present, but the value comes from
        /// a different key than the one tested. If the read key is absent, the field still gets
        /// overwritten, with whatever the indexer yields for a missing key.
        /// </summary>
        public void FromJson1(JSONNode node)
        {
            // HasKey is an exact match against the object's keys. A path-like or sentence-like key
            // is compared as plain text, with no normalization of case, slashes or punctuation.
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"))
            {
                ArchiveName = node["Verifying"].Value;
            }
            // The two checks are independent: the second runs whether or not the first matched.
            // Either field, both or neither may change in one call.
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\PatcherUpdater.cs"))
            {
                ExecutableToRun = node["To"].Value;
            }
        }

        /// <summary>
        /// Gates on the keys virtual and v. A node built by ToJson27 has a v key, so it passes the
        /// second test here, yet ExecutableToRun is then read from Update, a key that ToJson12
        /// writes instead.
        /// </summary>
        public void FromJson2(JSONNode node)
        {
            if (node.HasKey("virtual"))
            {
                ArchiveName = node["Closed"].Value;
            }
            // Only the presence of v is checked; its value is never read here.
            if (node.HasKey("v"))
            {
                ExecutableToRun = node["Update"].Value;
            }
        }

        /// <summary>
        /// Both gates are literal strings. A node passes only if it carries exactly these keys, and
        /// the values are taken from two other literal keys.
        /// </summary>
        public void FromJson3(JSONNode node)
        {
            if (node.HasKey("No current version found. A full repair may be required."))
            {
                ArchiveName = node["D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\IO\\Advanced\\Chunked\\ChunkedDownloader.cs"].Value;
            }
            // FromJson39 tests the same gate key but fills ExecutableToRun from a different source
            // key.
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\BackgroundLauncherUpdater.cs"))
            {
                ExecutableToRun = node["From"].Value;
            }
        }

        /// <summary>
        /// Renders the canonical ToJson node, keyed by the field names. With indent 2 and step 2,
        /// each entry sits 4 spaces in and the closing brace 2 spaces in. With ArchiveName
        /// "safe.zip" and ExecutableToRun "run.exe", the text is a brace, then two lines,
        /// ArchiveName paired with "safe.zip" and ExecutableToRun with "run.exe", then the closing
        /// brace.
        /// </summary>
        public string ToJsonString4()
        {
            JSONNode node = ToJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 2, 2, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// The gate key contains format placeholders, but HasKey compares it literally; no
        /// string.Format is applied, so only a key containing those exact braces matches.
        /// </summary>
        public void FromJson4(JSONNode node)
        {
            if (node.HasKey("debug_report_launcher.txt"))
            {
                ArchiveName = node["Initialize"].Value;
            }
            // FromJson42 tests this same gate for ExecutableToRun but reads a different key.
            if (node.HasKey("Tried to download [{0}] for [{1}] times, but failed."))
            {
                ExecutableToRun = node["\n\nError Message\n"].Value;
            }
        }

        /// <summary>
        /// Pairs ArchiveName with one literal key and ExecutableToRun with Size. ToJsonString39 and
        /// ToJsonString42 render this object. A node from here passes the Size gate in FromJson20,
        /// FromJson21 and FromJson43.
        /// </summary>
        public JSONNode ToJson1()
        {
            JSONObject node = new JSONObject();
            node.Add("", new JSONString(ArchiveName));
            node.Add("Size", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Gated on Hash, which FromJson27 also tests first. FromJson12 reads Hash as its source
        /// for ExecutableToRun, so the same key acts as a gate in one reader and a value in
        /// another.
        /// </summary>
        public void FromJson5(JSONNode node)
        {
            if (node.HasKey("Hash"))
            {
                ArchiveName = node["====================== END DEBUG REPORT ======================\n"].Value;
            }
            // Same gate string as the first test in FromJson8. Those two methods react to the same
            // input key but fill different fields from different sources.
            if (node.HasKey("Downloaded patch archive {0}_{1}."))
            {
                ExecutableToRun = node["D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\Repairer.cs"].Value;
            }
        }

        /// <summary>
        /// The second gate is shared with FromJson1, FromJson17 and FromJson21; each of them fills
        /// ExecutableToRun from a different key.
        /// </summary>
        public void FromJson6(JSONNode node)
        {
            if (node.HasKey("The patch "))
            {
                ArchiveName = node[""].Value;
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"))
            {
                ExecutableToRun = node["DebugMode"].Value;
            }
        }

        /// <summary>
        /// Both entries use path-like literal keys. ToJsonString19 and ToJsonString40 render this
        /// object, both compactly.
        /// </summary>
        public JSONNode ToJson2()
        {
            JSONObject node = new JSONObject();
            node.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\LauncherBase.cs", new JSONString(ArchiveName));
            node.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Reads ArchiveName from the same source key as FromJson39 but under a different gate.
        /// </summary>
        public void FromJson7(JSONNode node)
        {
            if (node.HasKey("UpdateCompleted"))
            {
                ArchiveName = node["SoftwareVersion => "].Value;
            }
            // The gate is a short fragment with spaces around it. HasKey needs a key exactly equal
            // to it; a longer key that merely contains it does not match.
            if (node.HasKey(" in "))
            {
                ExecutableToRun = node["patch_tmp_safemode_lock"].Value;
            }
        }

        /// <summary>
        /// The first key holds format placeholders stored verbatim, with no formatting applied.
        /// ToJsonString8 renders this object, and ToJson10 uses the same second key.
        /// </summary>
        public JSONNode ToJson3()
        {
            JSONObject node = new JSONObject();
            node.Add("{0}{1}{2}", new JSONString(ArchiveName));
            node.Add("Creating chunk map", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Renders ToJson36 indented: 4 + 5 = 9 spaces before each entry, 4 before the closing
        /// brace. ToJsonString30 renders the same node compactly.
        /// </summary>
        public string ToJsonString5()
        {
            JSONNode node = ToJson36();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 4, 5, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// The first gate matches the second gate of FromJson5. FromJson11 reads the same source
        /// key for ArchiveName under another gate.
        /// </summary>
        public void FromJson8(JSONNode node)
        {
            if (node.HasKey("Downloaded patch archive {0}_{1}."))
            {
                ArchiveName = node["\n"].Value;
            }
            // FromJson13 uses this same gate for ArchiveName, so one key drives ExecutableToRun
            // here and ArchiveName there.
            if (node.HasKey(" bits - CLR Version: "))
            {
                ExecutableToRun = node["file://"].Value;
            }
        }

        /// <summary>
        /// The gate keys differ from the key read, so presence of the gate says nothing about
        /// whether the read key exists.
        /// </summary>
        public void FromJson9(JSONNode node)
        {
            if (node.HasKey("HandleSafeModeUpdate"))
            {
                ArchiveName = node[""].Value;
            }
            if (node.HasKey("Cannot decompress the SAFE MODE archive."))
            {
                ExecutableToRun = node[""].Value;
            }
        }

        /// <summary>
        /// Keys ArchiveName with a path-like literal and ExecutableToRun with a file-pattern
        /// literal. ToJsonString1 renders this compactly and ToJsonString22 indented.
        /// </summary>
        public JSONNode ToJson4()
        {
            JSONObject node = new JSONObject();
            node.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs", new JSONString(ArchiveName));
            node.Add("*.delete_tmp", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Keys open and From. A node from here passes FromJson19's open gate, but ArchiveName is
        /// then read from another key, so the value written under open is not the one assigned.
        /// </summary>
        public JSONNode ToJson5()
        {
            JSONObject node = new JSONObject();
            node.Add("open", new JSONString(ArchiveName));
            node.Add("From", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Both keys are text fragments used only as object keys. ToJsonString23 renders this with
        /// indent 4 and step 2, placing each entry 6 spaces in.
        /// </summary>
        public JSONNode ToJson6()
        {
            JSONObject node = new JSONObject();
            node.Add(" - ", new JSONString(ArchiveName));
            node.Add("The rolling checksum algorithm '{0}' is not supported in this version of Octodiff", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Shares its first gate with FromJson3; each fills ArchiveName from a different source
        /// key.
        /// </summary>
        public void FromJson10(JSONNode node)
        {
            if (node.HasKey("No current version found. A full repair may be required."))
            {
                ArchiveName = node["StartJobs"].Value;
            }
            // The gate is a single asterisk. HasKey treats it literally, not as a wildcard, so
            // only a key that is exactly that character matches.
            if (node.HasKey("*"))
            {
                ExecutableToRun = node["] process INCOMPLETE: restart is needed! <==="].Value;
            }
        }

        /// <summary>
        /// Gates are tested in order, ArchiveName first, but they do not depend on each other.
        /// </summary>
        public void FromJson11(JSONNode node)
        {
            if (node.HasKey("RunDiskSpaceCheck"))
            {
                ArchiveName = node["\n"].Value;
            }
            if (node.HasKey("Deleted file: {0}"))
            {
                ExecutableToRun = node["RollbackSafeModeUpdate"].Value;
            }
        }

        /// <summary>
        /// Keys ArchiveName under TotalSize. ToJsonString15 renders this indented and
        /// ToJsonString26 compactly. FromJson16 reads TotalSize, but into ExecutableToRun and only
        /// when an ArchiveName key is present, which this node lacks.
        /// </summary>
        public JSONNode ToJson7()
        {
            JSONObject node = new JSONObject();
            node.Add("TotalSize", new JSONString(ArchiveName));
            node.Add("] cannot be moved back. There is a high chance that the Launcher is now corrupted and you need to re-download it from scratch.", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Compact rendering of ToJson8. Indent 7 with step 1 has no effect in this mode.
        /// </summary>
        public string ToJsonString6()
        {
            JSONNode node = ToJson8();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 7, 1, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// ArchiveName goes under url. ToJsonString6 renders this compactly; ToJsonString27 renders
        /// it with indent 8 and step 0, which puts the entries and the closing brace at the same
        /// 8-space column.
        /// </summary>
        public JSONNode ToJson8()
        {
            JSONObject node = new JSONObject();
            node.Add("url", new JSONString(ArchiveName));
            node.Add("", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Shares its first gate with FromJson9, but FromJson9 reads ExecutableToRun under that
        /// gate while this method reads ArchiveName.
        /// </summary>
        public void FromJson12(JSONNode node)
        {
            if (node.HasKey("Cannot decompress the SAFE MODE archive."))
            {
                ArchiveName = node["Download"].Value;
            }
            // The gate is a backslash followed by u, matched as a two-character key with no escape
            // processing at lookup time. The value comes from Hash.
            if (node.HasKey("\\u"))
            {
                ExecutableToRun = node["Hash"].Value;
            }
        }

        /// <summary>
        /// ArchiveName is read from a single-quote key; ExecutableToRun comes from a key unrelated
        /// to its gate.
        /// </summary>
        public void FromJson13(JSONNode node)
        {
            if (node.HasKey(" bits - CLR Version: "))
            {
                ArchiveName = node["'"].Value;
            }
            if (node.HasKey("SetCurrentVersion"))
            {
                ExecutableToRun = node["TryDownloadUpdaterSafeModeArchive"].Value;
            }
        }

        /// <summary>
        /// Canonical reader matching ToJson: each key is tested and read under the same name. Given
        /// an object with only ArchiveName "safe.zip", ArchiveName becomes "safe.zip" and
        /// ExecutableToRun keeps its prior value, null on a fresh instance. Passing a node from
        /// ToJson restores both fields.
        /// </summary>
        public void FromJson(JSONNode node)
        {
            // Guarding with HasKey means a partial object updates only what it carries, so callers
            // can layer several objects onto one instance.
            if (node.HasKey("ArchiveName"))
            {
                // .Value gives the string form of the node; for a JSONString, that is the string
                // stored by ToJson.
                ArchiveName = node["ArchiveName"].Value;
            }
            if (node.HasKey("ExecutableToRun"))
            {
                ExecutableToRun = node["ExecutableToRun"].Value;
            }
        }

        /// <summary>
        /// Both gates are literal text, one starting with a newline. A key must match that leading
        /// newline exactly to pass.
        /// </summary>
        public void FromJson14(JSONNode node)
        {
            if (node.HasKey("\nGetRemotePatchesIndexUrl() => "))
            {
                ArchiveName = node["Downloaded and stored on disk [{0}/{1}] chunks in [{2}s] on [{3}] threads."].Value;
            }
            if (node.HasKey(".patch"))
            {
                ExecutableToRun = node["mainswitch"].Value;
            }
        }

        /// <summary>
        /// ArchiveName is read from a path-like key; FromJson25 and FromJson35 read from the same
        /// path-like key under other gates.
        /// </summary>
        public void FromJson15(JSONNode node)
        {
            if (node.HasKey("Opened"))
            {
                ArchiveName = node["D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"].Value;
            }
            if (node.HasKey(" - Type: "))
            {
                ExecutableToRun = node["GetPatchesShortestPath"].Value;
            }
        }

        /// <summary>
        /// The second gate is the canonical ArchiveName key, but the value goes into
        /// ExecutableToRun from TotalSize. Traced with a node from ToJson: the first gate fails,
        /// the second passes, and ExecutableToRun takes the indexer's missing-key value, because
        /// that node has no TotalSize entry.
        /// </summary>
        public void FromJson16(JSONNode node)
        {
            if (node.HasKey("] cannot be moved back. There is a high chance that the Launcher is now corrupted and you need to re-download it from scratch."))
            {
                ArchiveName = node["Applying delta"].Value;
            }
            if (node.HasKey("ArchiveName"))
            {
                ExecutableToRun = node["TotalSize"].Value;
            }
        }

        /// <summary>
        /// Renders ToJson30 indented: indent 6 with step 7 puts each entry 13 spaces in and the
        /// closing brace 6 in.
        /// </summary>
        public string ToJsonString7()
        {
            JSONNode node = ToJson30();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 6, 7, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// ArchiveName comes from Patches, which FromJson30 uses as a gate instead.
        /// </summary>
        public void FromJson17(JSONNode node)
        {
            if (node.HasKey("Cleaning up old files for "))
            {
                ArchiveName = node["Patches"].Value;
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"))
            {
                ExecutableToRun = node["AvailableBuilds"].Value;
            }
        }

        /// <summary>
        /// The gate keys are a method-like word and a label fragment; the sources are a percent
        /// sign and a format string, all matched exactly.
        /// </summary>
        public void FromJson18(JSONNode node)
        {
            if (node.HasKey("EnsureExecutePrivileges"))
            {
                ArchiveName = node["%"].Value;
            }
            if (node.HasKey(" - Vendor: "))
            {
                ExecutableToRun = node["PatcherUpdaterSafeMode => {0}\n"].Value;
            }
        }

        /// <summary>
        /// Gated on open, the key ToJson5 writes for ArchiveName, but the value is read from a
        /// different key, so ToJson5 followed by this reader does not restore ArchiveName.
        /// </summary>
        public void FromJson19(JSONNode node)
        {
            if (node.HasKey("open"))
            {
                ArchiveName = node["The URL "].Value;
            }
            if (node.HasKey("Cannot apply the SAFE MODE update. A file ["))
            {
                ExecutableToRun = node["chmod"].Value;
            }
        }

        /// <summary>
        /// ArchiveName goes under path. ToJsonString41 renders this indented: 5 + 7 = 12 spaces per
        /// entry.
        /// </summary>
        public JSONNode ToJson9()
        {
            JSONObject node = new JSONObject();
            node.Add("path", new JSONString(ArchiveName));
            node.Add("Cannot apply the SAFE MODE update. A file [", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Compact rendering of ToJson3. With indent 1 and step 3 ignored, the text is one line
        /// with no added whitespace between entries.
        /// </summary>
        public string ToJsonString8()
        {
            JSONNode node = ToJson3();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 1, 3, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Renders ToJson26 indented: 4 + 4 = 8 spaces per entry, 4 before the closing brace.
        /// </summary>
        public string ToJsonString9()
        {
            JSONNode node = ToJson26();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 4, 4, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Gated on Size, which ToJson1 writes. For a ToJson1 node, ArchiveName is then read from
        /// LastWriting, a key only ToJson36 and ToJson37 write, so the value written under Size is
        /// not what lands here.
        /// </summary>
        public void FromJson20(JSONNode node)
        {
            if (node.HasKey("Size"))
            {
                ArchiveName = node["LastWriting"].Value;
            }
            // RelativePath is written by ToJson38. A node from there passes this gate, and
            // ExecutableToRun is then read from Size, which ToJson38 does not write.
            if (node.HasKey("RelativePath"))
            {
                ExecutableToRun = node["Size"].Value;
            }
        }

        /// <summary>
        /// Shares the Size gate with FromJson20 and FromJson43; each takes ArchiveName or
        /// ExecutableToRun from its own source key.
        /// </summary>
        public void FromJson21(JSONNode node)
        {
            if (node.HasKey("Size"))
            {
                ArchiveName = node["Attributes"].Value;
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"))
            {
                ExecutableToRun = node["Adler32"].Value;
            }
        }

        /// <summary>
        /// Renders ToJson33 with indent 1 and step 7: entries 8 spaces in. ToJsonString11, 13, 33
        /// and 44 render the same node with other settings.
        /// </summary>
        public string ToJsonString10()
        {
            JSONNode node = ToJson33();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 1, 7, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Indent 3 with step 6 places ToJson33's entries 9 spaces in, the closing brace 3 in.
        /// </summary>
        public string ToJsonString11()
        {
            JSONNode node = ToJson33();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 3, 6, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Shares its second key with ToJson3, so the two objects differ only in the key that holds
        /// ArchiveName. ToJsonString18 renders this.
        /// </summary>
        public JSONNode ToJson10()
        {
            JSONObject node = new JSONObject();
            node.Add("Entries", new JSONString(ArchiveName));
            node.Add("Creating chunk map", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Initialize is also the first gate of FromJson31 and a key written by ToJson38. A
        /// ToJson38 node therefore sets ArchiveName here from a key it does not contain.
        /// </summary>
        public void FromJson22(JSONNode node)
        {
            if (node.HasKey("Initialize"))
            {
                ArchiveName = node["Reading signature"].Value;
            }
            // Both the gate and the source are full sentences; a key must reproduce them character
            // for character to match.
            if (node.HasKey("Update process completed. Applied {0} patches with {1} operations."))
            {
                ExecutableToRun = node["Updating process FAILED! The Launcher has not enough privileges to write into its folder!"].Value;
            }
        }

        /// <summary>
        /// ToJsonString24 and ToJsonString36 render this object, both compactly, so their output is
        /// identical despite different indent arguments.
        /// </summary>
        public JSONNode ToJson11()
        {
            JSONObject node = new JSONObject();
            node.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs", new JSONString(ArchiveName));
            node.Add("Process: ", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Compact rendering of ToJson12. ToJsonString25 and ToJsonString43 are also compact on the
        /// same node and so give identical text.
        /// </summary>
        public string ToJsonString12()
        {
            JSONNode node = ToJson12();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 3, 7, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Compact rendering of ToJson33; indent 4 and step 6 have no effect here.
        /// </summary>
        public string ToJsonString13()
        {
            JSONNode node = ToJson33();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 4, 6, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// The second gate looks like a time value but is only a literal key; nothing is parsed.
        /// </summary>
        public void FromJson23(JSONNode node)
        {
            if (node.HasKey(""))
            {
                ArchiveName = node["-"].Value;
            }
            if (node.HasKey("00:00"))
            {
                ExecutableToRun = node["Tried to download [{0}] for [{1}] times, but failed. Reason: {2} - {3}"].Value;
            }
        }

        /// <summary>
        /// Compact rendering of ToJson35, producing the same text as ToJsonString29.
        /// </summary>
        public string ToJsonString14()
        {
            JSONNode node = ToJson35();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 8, 5, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Keys are a single dot and Update. Note that FromJson2 reads Update only under its v
        /// gate, not under this object's keys.
        /// </summary>
        public JSONNode ToJson12()
        {
            JSONObject node = new JSONObject();
            node.Add(".", new JSONString(ArchiveName));
            node.Add("Update", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Renders ToJson7 indented: 8 + 6 = 14 spaces per entry. ToJsonString26 gives the compact
        /// form.
        /// </summary>
        public string ToJsonString15()
        {
            JSONNode node = ToJson7();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 8, 6, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Both gates are messages matched as exact keys; ExecutableToRun is read from a newline
        /// key.
        /// </summary>
        public void FromJson24(JSONNode node)
        {
            if (node.HasKey("The patch "))
            {
                ArchiveName = node["Hash"].Value;
            }
            if (node.HasKey("Verification of the patched file failed. The SHA1 hash of the patch result file, and the file that was used as input for the delta, do not match. This can happen if the basis file changed since the signatures were calculated."))
            {
                ExecutableToRun = node["\n"].Value;
            }
        }

        /// <summary>
        /// Canonical builder: each field is stored under its own name, the form FromJson reads
        /// back. With ArchiveName "safe.zip" and ExecutableToRun "run.exe", compact text is one
        /// line holding both pairs in insertion order.
        /// </summary>
        public JSONNode ToJson()
        {
            JSONObject node = new JSONObject();
            // ArchiveName is added first, and that insertion order is the order the writer emits
            // the entries.
            node.Add("ArchiveName", new JSONString(ArchiveName));
            node.Add("ExecutableToRun", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// The first key is a backslash followed by a double quote; the writer escapes both
        /// characters when it emits the key, so the text stays valid JSON.
        /// </summary>
        public JSONNode ToJson13()
        {
            JSONObject node = new JSONObject();
            node.Add("\\\"", new JSONString(ArchiveName));
            node.Add("OnStartLate", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Renders ToJson19 with indent 5 and step 8: entries 13 spaces in, closing brace 5 in,
        /// unlike ToJsonString2's 14 and 8 for the same node.
        /// </summary>
        public string ToJsonString16()
        {
            JSONNode node = ToJson19();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 5, 8, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Compact rendering of ToJson22; a step of 0 would matter only in Indent mode.
        /// </summary>
        public string ToJsonString17()
        {
            JSONNode node = ToJson22();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 3, 0, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// The first key is a comma and space, the same key ToJson17 uses. ToJsonString31 renders
        /// this with indent 2 and step 0, so entries and closing brace share the 2-space column.
        /// </summary>
        public JSONNode ToJson14()
        {
            JSONObject node = new JSONObject();
            node.Add(", ", new JSONString(ArchiveName));
            node.Add("Verifying", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// The second gate looks like a version number but is compared as a plain string key.
        /// </summary>
        public void FromJson25(JSONNode node)
        {
            if (node.HasKey("xattr"))
            {
                ArchiveName = node["D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"].Value;
            }
            if (node.HasKey("2.6.3"))
            {
                ExecutableToRun = node["Downloading patch {0} to {1}..."].Value;
            }
        }

        /// <summary>
        /// The first key holds dotted format placeholders kept verbatim, like ToJson29's first key;
        /// the second is path-like.
        /// </summary>
        public JSONNode ToJson15()
        {
            JSONObject node = new JSONObject();
            node.Add("{0}.{1}.{2}", new JSONString(ArchiveName));
            node.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\PatcherUpdater.cs", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Gated on a path-like key, with ArchiveName read from virtual, the key FromJson2 uses as
        /// a gate.
        /// </summary>
        public void FromJson26(JSONNode node)
        {
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\Repairer.cs"))
            {
                ArchiveName = node["virtual"].Value;
            }
            // The gate is two backslash characters as a literal key. ExecutableToRun comes from
            // UpdateRestartNeeded, which FromJson27 uses as a gate.
            if (node.HasKey("\\\\"))
            {
                ExecutableToRun = node["UpdateRestartNeeded"].Value;
            }
        }

        /// <summary>
        /// Hash gates ArchiveName here as in FromJson5, but the source key differs, so the same
        /// input can set ArchiveName to different values depending on the reader called.
        /// </summary>
        public void FromJson27(JSONNode node)
        {
            if (node.HasKey("Hash"))
            {
                ArchiveName = node["No current version found. A full repair may be required."].Value;
            }
            if (node.HasKey("UpdateRestartNeeded"))
            {
                ExecutableToRun = node["\""].Value;
            }
        }

        /// <summary>
        /// LastWriting gates ArchiveName, and the value is read from a single bracket key.
        /// </summary>
        public void FromJson28(JSONNode node)
        {
            if (node.HasKey("LastWriting"))
            {
                ArchiveName = node["["].Value;
            }
            if (node.HasKey(".url"))
            {
                ExecutableToRun = node["The delta file appears to be corrupt."].Value;
            }
        }

        /// <summary>
        /// The first gate is a lone newline key; only a key that is exactly that one character
        /// passes.
        /// </summary>
        public void FromJson29(JSONNode node)
        {
            if (node.HasKey("\n"))
            {
                ArchiveName = node["Background Launcher Updating"].Value;
            }
            if (node.HasKey("Pending update!"))
            {
                ExecutableToRun = node["Network is not available or connectivity is low/weak... Please check your connection."].Value;
            }
        }

        /// <summary>
        /// ExecutableToRun is keyed by a single space, which the writer emits quoted like any other
        /// key.
        /// </summary>
        public JSONNode ToJson16()
        {
            JSONObject node = new JSONObject();
            node.Add("RollbackSafeModeUpdate", new JSONString(ArchiveName));
            node.Add(" ", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Renders ToJson10 indented: 3 + 7 = 10 spaces per entry, 3 before the closing brace.
        /// </summary>
        public string ToJsonString18()
        {
            JSONNode node = ToJson10();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 3, 7, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Uses the same first key as ToJson14 but a different second key, TotalSize, which ToJson7
        /// uses for ArchiveName.
        /// </summary>
        public JSONNode ToJson17()
        {
            JSONObject node = new JSONObject();
            node.Add(", ", new JSONString(ArchiveName));
            node.Add("TotalSize", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Compact rendering of ToJson2; ToJsonString40 yields the same text.
        /// </summary>
        public string ToJsonString19()
        {
            JSONNode node = ToJson2();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 4, 8, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Compact rendering of ToJson18. ToJsonString38 renders the same node indented.
        /// </summary>
        public string ToJsonString20()
        {
            JSONNode node = ToJson18();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 2, 6, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Compact rendering of ToJson39; indent 6 and step 2 are not used in this mode.
        /// </summary>
        public string ToJsonString21()
        {
            JSONNode node = ToJson39();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 6, 2, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Indented rendering of ToJson4: 7 + 8 = 15 spaces per entry, closing brace at 7.
        /// </summary>
        public string ToJsonString22()
        {
            JSONNode node = ToJson4();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 7, 8, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Renders ToJson6 with indent 4 and step 2.
        /// </summary>
        public string ToJsonString23()
        {
            JSONNode node = ToJson6();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 4, 2, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Path-like key for ArchiveName and an escaped-quote key for ExecutableToRun, matching
        /// ToJson13's first key.
        /// </summary>
        public JSONNode ToJson18()
        {
            JSONObject node = new JSONObject();
            node.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs", new JSONString(ArchiveName));
            node.Add("\\\"", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Compact rendering of ToJson11, identical in text to ToJsonString36.
        /// </summary>
        public string ToJsonString24()
        {
            JSONNode node = ToJson11();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 3, 5, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Gates on Patches and Hash. ArchiveName is read from a key that ToJson3 and ToJson10
        /// write for ExecutableToRun, not for ArchiveName.
        /// </summary>
        public void FromJson30(JSONNode node)
        {
            if (node.HasKey("Patches"))
            {
                ArchiveName = node["Creating chunk map"].Value;
            }
            if (node.HasKey("Hash"))
            {
                ExecutableToRun = node["GetBuildDefinition"].Value;
            }
        }

        /// <summary>
        /// Compact rendering of ToJson12, the same text as ToJsonString12 and ToJsonString43.
        /// </summary>
        public string ToJsonString25()
        {
            JSONNode node = ToJson12();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 8, 2, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Compact rendering of ToJson7, the one-line counterpart of ToJsonString15.
        /// </summary>
        public string ToJsonString26()
        {
            JSONNode node = ToJson7();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 2, 6, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Renders ToJson8 with step 0, so each entry and the closing brace sit 8 spaces in.
        /// </summary>
        public string ToJsonString27()
        {
            JSONNode node = ToJson8();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 8, 0, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Compact rendering of ToJson37; indent 1 with step 0 has no effect here.
        /// </summary>
        public string ToJsonString28()
        {
            JSONNode node = ToJson37();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 1, 0, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Initialize gates ArchiveName, read from Size. A ToJson1 node carries Size but not
        /// Initialize, so it does not pass this gate.
        /// </summary>
        public void FromJson31(JSONNode node)
        {
            if (node.HasKey("Initialize"))
            {
                ArchiveName = node["Size"].Value;
            }
            // Operation is written by ToJson28 for ExecutableToRun. A node from there passes this
            // gate, but the value comes from a different key.
            if (node.HasKey("Operation"))
            {
                ExecutableToRun = node["GetUpdaterDefinition"].Value;
            }
        }

        /// <summary>
        /// Both gates are literal text; ExecutableToRun is read from From, the key ToJson5 writes.
        /// </summary>
        public void FromJson32(JSONNode node)
        {
            if (node.HasKey("StartCheckingForLauncherUpdates"))
            {
                ArchiveName = node[" : "].Value;
            }
            if (node.HasKey("The signature file appears to be corrupt."))
            {
                ExecutableToRun = node["From"].Value;
            }
        }

        /// <summary>
        /// Gate and source keys are all message fragments, matched only as exact whole keys.
        /// </summary>
        public void FromJson33(JSONNode node)
        {
            if (node.HasKey("All retries have been tried for "))
            {
                ArchiveName = node["Context is set to dirty: updater restart required. The files "].Value;
            }
            if (node.HasKey("\nGetRemoteBuildsIndexUrl() => "))
            {
                ExecutableToRun = node["Unable to start the Launcher at "].Value;
            }
        }

        /// <summary>
        /// Compact rendering of ToJson35, equal to ToJsonString14's output.
        /// </summary>
        public string ToJsonString29()
        {
            JSONNode node = ToJson35();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 2, 3, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Path-like key for ArchiveName; the ExecutableToRun key contains a trailing newline,
        /// which the writer escapes in the output.
        /// </summary>
        public JSONNode ToJson19()
        {
            JSONObject node = new JSONObject();
            node.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs", new JSONString(ArchiveName));
            node.Add(" vcore)\n", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Both Adds use the same key. SimpleJSON's Add replaces the value of an existing key, so
        /// the object ends with one entry holding ExecutableToRun, and ArchiveName is not present
        /// in the result.
        /// </summary>
        public JSONNode ToJson20()
        {
            JSONObject node = new JSONObject();
            node.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Launcher.cs", new JSONString(ArchiveName));
            node.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Launcher.cs", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Keys To and another literal. FromJson1 reads To for ExecutableToRun, but only under its
        /// own path-like gate.
        /// </summary>
        public JSONNode ToJson21()
        {
            JSONObject node = new JSONObject();
            node.Add("To", new JSONString(ArchiveName));
            node.Add("[REDACTED]", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// The gates are a file-extension key and a method-like key; the values come from Operation
        /// and From.
        /// </summary>
        public void FromJson34(JSONNode node)
        {
            if (node.HasKey(".bak"))
            {
                ArchiveName = node["Operation"].Value;
            }
            if (node.HasKey("ValidateLocalFiles"))
            {
                ExecutableToRun = node["From"].Value;
            }
        }

        /// <summary>
        /// Compact rendering of ToJson36, the one-line form of ToJsonString5.
        /// </summary>
        public string ToJsonString30()
        {
            JSONNode node = ToJson36();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 5, 6, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Both keys are descriptive text; FromJson36 reads neither of them.
        /// </summary>
        public JSONNode ToJson22()
        {
            JSONObject node = new JSONObject();
            node.Add("GalsaRix Virtual main application", new JSONString(ArchiveName));
            node.Add("GetLogsFilePath() => ", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// ExecutableToRun is keyed by a newline character, emitted in escaped form.
        /// </summary>
        public JSONNode ToJson23()
        {
            JSONObject node = new JSONObject();
            node.Add("GetPatchesIndex", new JSONString(ArchiveName));
            node.Add("\n", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// ArchiveName comes from the same path-like key that FromJson15, FromJson25 and FromJson44
        /// read.
        /// </summary>
        public void FromJson35(JSONNode node)
        {
            if (node.HasKey(""))
            {
                ArchiveName = node["D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"].Value;
            }
            // The gate is a literal placeholder string that ToJson3 writes as a key. A ToJson3
            // node passes this gate, and ExecutableToRun is then read from Attributes.
            if (node.HasKey("{0}{1}{2}"))
            {
                ExecutableToRun = node["Attributes"].Value;
            }
        }

        /// <summary>
        /// Renders ToJson14 with indent 2 and step 0, so every line after the opening brace starts
        /// 2 spaces in.
        /// </summary>
        public string ToJsonString31()
        {
            JSONNode node = ToJson14();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 2, 0, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Gated on label fragments; both source keys are unrelated to their gates.
        /// </summary>
        public void FromJson36(JSONNode node)
        {
            if (node.HasKey("MB - Shader: "))
            {
                ArchiveName = node["GetUpdaterDefinition"].Value;
            }
            if (node.HasKey("\nRemote URL => "))
            {
                ExecutableToRun = node["Deleting old file: "].Value;
            }
        }

        /// <summary>
        /// Renders ToJson12 with indent 0 and step 1: each entry 1 space in, closing brace flush
        /// left.
        /// </summary>
        public string ToJsonString32()
        {
            JSONNode node = ToJson12();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 0, 1, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Renders ToJson33 indented: 4 + 8 = 12 spaces per entry.
        /// </summary>
        public string ToJsonString33()
        {
            JSONNode node = ToJson33();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 4, 8, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Renders ToJson28 with indent and step both 7: entries 14 spaces in, closing brace 7 in.
        /// </summary>
        public string ToJsonString34()
        {
            JSONNode node = ToJson28();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 7, 7, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// The first key starts with a newline and the second holds a format placeholder; both are
        /// stored literally.
        /// </summary>
        public JSONNode ToJson24()
        {
            JSONObject node = new JSONObject();
            node.Add("\nRemote URL => ", new JSONString(ArchiveName));
            node.Add("Fixing file attributes: {0}", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// The first key is two backslashes, the same string FromJson26 tests as a gate.
        /// </summary>
        public JSONNode ToJson25()
        {
            JSONObject node = new JSONObject();
            node.Add("\\\\", new JSONString(ArchiveName));
            node.Add("+x \"", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Keys are a command-like word and a sentence; ToJsonString9 renders this object.
        /// </summary>
        public JSONNode ToJson26()
        {
            JSONObject node = new JSONObject();
            node.Add("ICACLS", new JSONString(ArchiveName));
            node.Add("Repairing process completed. Checked {0} files, repaired {1} files, skipped {2} files.", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Keys v and Entries. A node from here passes FromJson2's v gate, as traced there.
        /// </summary>
        public JSONNode ToJson27()
        {
            JSONObject node = new JSONObject();
            node.Add("v", new JSONString(ArchiveName));
            node.Add("Entries", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Compact rendering of ToJson27; indent 7 and step 4 do not apply.
        /// </summary>
        public string ToJsonString35()
        {
            JSONNode node = ToJson27();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 7, 4, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Gates and sources are literal text fragments; a match needs the exact strings, including
        /// quotes and spaces.
        /// </summary>
        public void FromJson37(JSONNode node)
        {
            if (node.HasKey("The following files are not valid after debug validation: "))
            {
                ArchiveName = node["IconIndex=0"].Value;
            }
            if (node.HasKey("' -n --args '"))
            {
                ExecutableToRun = node["{0}:{1}"].Value;
            }
        }

        /// <summary>
        /// ArchiveName is keyed by a single slash, which FromJson42 uses as a gate. ToJsonString34
        /// renders this object.
        /// </summary>
        public JSONNode ToJson28()
        {
            JSONObject node = new JSONObject();
            node.Add("/", new JSONString(ArchiveName));
            node.Add("Operation", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Compact rendering of ToJson11 with arguments unused in this mode.
        /// </summary>
        public string ToJsonString36()
        {
            JSONNode node = ToJson11();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 7, 5, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Indented rendering of the canonical ToJson node with indent 1 and step 0: both entries
        /// and the closing brace 1 space in, unlike ToJsonString4's 4 and 2.
        /// </summary>
        public string ToJsonString37()
        {
            JSONNode node = ToJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 1, 0, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// ArchiveName is read from LastWriting, the key ToJson36 and ToJson37 use for ArchiveName.
        /// That source matches only when this sentence-like gate key is also present.
        /// </summary>
        public void FromJson38(JSONNode node)
        {
            if (node.HasKey("The signature file uses a newer file format than this program can handle."))
            {
                ArchiveName = node["LastWriting"].Value;
            }
            if (node.HasKey("Reading signature"))
            {
                ExecutableToRun = node["\nRemote URL => "].Value;
            }
        }

        /// <summary>
        /// Renders ToJson18 indented: 1 + 5 = 6 spaces per entry.
        /// </summary>
        public string ToJsonString38()
        {
            JSONNode node = ToJson18();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 1, 5, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// The gates are a sentence and a path-like key; the sources are two other literals.
        /// </summary>
        public void FromJson39(JSONNode node)
        {
            if (node.HasKey("Repairing process completed. Checked {0} files, repaired {1} files, skipped {2} files."))
            {
                ArchiveName = node["SoftwareVersion => "].Value;
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\BackgroundLauncherUpdater.cs"))
            {
                ExecutableToRun = node["UpdaterSafeMode"].Value;
            }
        }

        /// <summary>
        /// Renders ToJson1 with indent 2 and step 5: entries 7 spaces in, closing brace 2 in.
        /// </summary>
        public string ToJsonString39()
        {
            JSONNode node = ToJson1();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 2, 5, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// The gates are a closing bracket and a path-like key; values are read from 00 and pro.
        /// </summary>
        public void FromJson40(JSONNode node)
        {
            if (node.HasKey("]"))
            {
                ArchiveName = node["00"].Value;
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\BackgroundLauncherUpdater.cs"))
            {
                ExecutableToRun = node["pro"].Value;
            }
        }

        /// <summary>
        /// Both checks test LastWriting, so one lookup result decides both fields: either both are
        /// reassigned or neither is.
        /// </summary>
        public void FromJson41(JSONNode node)
        {
            if (node.HasKey("LastWriting"))
            {
                ArchiveName = node["null"].Value;
            }
            if (node.HasKey("LastWriting"))
            {
                ExecutableToRun = node["0B/s"].Value;
            }
        }

        /// <summary>
        /// The slash gate matches ToJson28's first key. A ToJson28 node passes it, and ArchiveName
        /// is then read from a key that node lacks.
        /// </summary>
        public void FromJson42(JSONNode node)
        {
            if (node.HasKey("/"))
            {
                ArchiveName = node["RootPath => "].Value;
            }
            if (node.HasKey("Tried to download [{0}] for [{1}] times, but failed."))
            {
                ExecutableToRun = node["Error trying to save file \"{0}\": {1}"].Value;
            }
        }

        /// <summary>
        /// Both keys hold placeholders kept verbatim; a brace-named token is emitted as plain text,
        /// with no substitution.
        /// </summary>
        public JSONNode ToJson29()
        {
            JSONObject node = new JSONObject();
            node.Add("{0}.{1}.{2}", new JSONString(ArchiveName));
            node.Add("Unable to set executing privileges on {FilePath}.", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// The second gate is Size, shared with FromJson20 and FromJson21.
        /// </summary>
        public void FromJson43(JSONNode node)
        {
            if (node.HasKey(""))
            {
                ArchiveName = node["null"].Value;
            }
            if (node.HasKey("Size"))
            {
                ExecutableToRun = node["Fixed metadata for {0}"].Value;
            }
        }

        /// <summary>
        /// Gates on a newline key and a path-like key; both sources are literal strings as well.
        /// </summary>
        public void FromJson44(JSONNode node)
        {
            if (node.HasKey("\n"))
            {
                ArchiveName = node["D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"].Value;
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Launcher.cs"))
            {
                ExecutableToRun = node["] cannot be moved. Maybe it's locked by another process."].Value;
            }
        }

        /// <summary>
        /// Compact rendering of ToJson2, textually equal to ToJsonString19.
        /// </summary>
        public string ToJsonString40()
        {
            JSONNode node = ToJson2();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 4, 6, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// ExecutableToRun is keyed by a slash, the same key ToJson28 uses for ArchiveName.
        /// </summary>
        public JSONNode ToJson30()
        {
            JSONObject node = new JSONObject();
            node.Add(" bits - CLR Version: ", new JSONString(ArchiveName));
            node.Add("/", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Gated on Update, the key ToJson12 writes for ExecutableToRun. A ToJson12 node passes
        /// this gate, and ArchiveName is read from a percentage key.
        /// </summary>
        public void FromJson45(JSONNode node)
        {
            if (node.HasKey("Update"))
            {
                ArchiveName = node["100%"].Value;
            }
            // The gate is the word false as a key string, not a boolean; HasKey never inspects
            // values.
            if (node.HasKey("false"))
            {
                ExecutableToRun = node["Collected information on {0} local files."].Value;
            }
        }

        /// <summary>
        /// Both keys are literal text and a path; neither is read back by FromJson.
        /// </summary>
        public JSONNode ToJson31()
        {
            JSONObject node = new JSONObject();
            node.Add("\nGetRemoteUpdaterIndexUrl() => ", new JSONString(ArchiveName));
            node.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\Repairer.cs", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Both keys are format strings kept verbatim as keys.
        /// </summary>
        public JSONNode ToJson32()
        {
            JSONObject node = new JSONObject();
            node.Add("[{0}] with expected size of [{1}]. Found [{2}]", new JSONString(ArchiveName));
            node.Add("Downloaded {0} files in [{1}s].", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// The first gate is a label fragment; ArchiveName is then read from the false key.
        /// </summary>
        public void FromJson46(JSONNode node)
        {
            if (node.HasKey(" - Vendor: "))
            {
                ArchiveName = node["false"].Value;
            }
            if (node.HasKey(""))
            {
                ExecutableToRun = node[""].Value;
            }
        }

        /// <summary>
        /// Renders ToJson9 indented: 5 + 7 = 12 spaces per entry.
        /// </summary>
        public string ToJsonString41()
        {
            JSONNode node = ToJson9();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 5, 7, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Renders ToJson1 with indent and step 4: entries 8 spaces in, as opposed to 7 in
        /// ToJsonString39.
        /// </summary>
        public string ToJsonString42()
        {
            JSONNode node = ToJson1();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 4, 4, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// The sources are a sentence and a path-like key, each read only when its own sentence
        /// gate is present.
        /// </summary>
        public void FromJson47(JSONNode node)
        {
            if (node.HasKey("===> ["))
            {
                ArchiveName = node["No builds index found on remote server. The Repair process will be skipped. Problem reference: {0}"].Value;
            }
            if (node.HasKey(" have been replaced."))
            {
                ExecutableToRun = node["D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\Utilities\\ValidatorHelper.cs"].Value;
            }
        }

        /// <summary>
        /// The keys are 100% and null as strings. FromJson45 reads 100%, and FromJson41 and
        /// FromJson43 read null, each as a value source, not a gate.
        /// </summary>
        public JSONNode ToJson33()
        {
            JSONObject node = new JSONObject();
            node.Add("100%", new JSONString(ArchiveName));
            node.Add("null", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// A slash-s key for ArchiveName and a path-like key for ExecutableToRun.
        /// </summary>
        public JSONNode ToJson34()
        {
            JSONObject node = new JSONObject();
            node.Add("/s", new JSONString(ArchiveName));
            node.Add("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Compact rendering of ToJson12, a third method producing this same one-line text.
        /// </summary>
        public string ToJsonString43()
        {
            JSONNode node = ToJson12();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 5, 5, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Gated on a command fragment and on Verifying, which ToJson14 writes for ExecutableToRun.
        /// </summary>
        public void FromJson48(JSONNode node)
        {
            if (node.HasKey("+x \""))
            {
                ArchiveName = node["/Contents/MacOS/"].Value;
            }
            if (node.HasKey("Verifying"))
            {
                ExecutableToRun = node["Sorted {0} files in [{1}s]."].Value;
            }
        }

        /// <summary>
        /// Compact rendering of ToJson33; indent 8 and step 3 are unused here.
        /// </summary>
        public string ToJsonString44()
        {
            JSONNode node = ToJson33();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 8, 3, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Both keys are message fragments. ToJsonString14 and ToJsonString29 render this object.
        /// </summary>
        public JSONNode ToJson35()
        {
            JSONObject node = new JSONObject();
            node.Add("Updated file: {0}", new JSONString(ArchiveName));
            node.Add("\" /grant \"Users\":M", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Renders ToJson12 with indent 0 and step 5: entries 5 spaces in, closing brace flush
        /// left.
        /// </summary>
        public string ToJsonString45()
        {
            JSONNode node = ToJson12();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 0, 5, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Renders ToJson20's single entry with indent 1 and step 8: it sits 9 spaces in.
        /// </summary>
        public string ToJsonString46()
        {
            JSONNode node = ToJson20();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 1, 8, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// ArchiveName goes under LastWriting, which FromJson28, FromJson41 and FromJson38 consult
        /// in different roles.
        /// </summary>
        public JSONNode ToJson36()
        {
            JSONObject node = new JSONObject();
            node.Add("LastWriting", new JSONString(ArchiveName));
            node.Add("", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Shares LastWriting with ToJson36 and differs only in the key for ExecutableToRun.
        /// ToJsonString28 renders this.
        /// </summary>
        public JSONNode ToJson37()
        {
            JSONObject node = new JSONObject();
            node.Add("LastWriting", new JSONString(ArchiveName));
            node.Add("/s on {0} workers", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Keys Initialize and RelativePath, which FromJson22, FromJson31 and FromJson20 test as
        /// gates. None of those readers takes the value back from these keys.
        /// </summary>
        public JSONNode ToJson38()
        {
            JSONObject node = new JSONObject();
            node.Add("Initialize", new JSONString(ArchiveName));
            node.Add("RelativePath", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// The second key is the same long message ToJson7 uses for ExecutableToRun. ToJsonString21
        /// renders this object.
        /// </summary>
        public JSONNode ToJson39()
        {
            JSONObject node = new JSONObject();
            node.Add("u", new JSONString(ArchiveName));
            node.Add("] cannot be moved back. There is a high chance that the Launcher is now corrupted and you need to re-download it from scratch.", new JSONString(ExecutableToRun));
            return node;
        }

        /// <summary>
        /// Last reader, following the same independent-gate pattern: a GetBuildDefinition key sets
        /// ArchiveName from a path-like key, and a path-like gate sets ExecutableToRun from another
        /// literal.
        /// </summary>
        public void FromJson49(JSONNode node)
        {
            if (node.HasKey("GetBuildDefinition"))
            {
                ArchiveName = node["D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\LauncherUpdater.cs"].Value;
            }
            if (node.HasKey("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\UpdatingContext.cs"))
            {
                ExecutableToRun = node["file://"].Value;
            }
        }
    }
}
