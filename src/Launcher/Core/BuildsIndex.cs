/*
 * Holds an ordered list of build versions and converts it to and from SimpleJSON nodes. FromJson
 * and every Load method first replace AvailableBuilds with a new list. They then read an array of
 * strings under one fixed key and turn each string into a Versioning.Version. Each To...Json
 * method works the other way, writing every element's ToString under one fixed key, and each
 * To...String method renders one of those nodes as text with set indent numbers. The getters pick
 * the first or last element by list position, and the membership tests compare elements with
 * Equals. The list is null until a load runs or it is assigned, so a load must come before the
 * membership tests and the To...Json methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Launcher.Core
{
    /// <summary>
    /// The public field below is the only state, so every method either reads that one list or
    /// replaces it with a freshly loaded one.
    /// </summary>
    [Serializable]
    public class BuildsIndex : IJsonSerializable
    {
        /// <summary>
        /// Null after construction and replaced, never appended to, by each load. Its order is
        /// exactly the order of the source JSON array, because nothing here sorts or removes
        /// duplicates.
        /// </summary>
        public List<IVersion> AvailableBuilds;

        /// <summary>
        /// Returns null instead of throwing when the list is unset or empty; otherwise returns
        /// element 0 in source-array order.
        /// </summary>
        public IVersion GetFirst()
        {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0)
            {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Builds an object with the single key LastWriting mapped to one JSON string per element,
        /// in list order. Unlike the getters, it reads AvailableBuilds without a null check.
        /// </summary>
        public JSONNode ToLastWritingJson()
        {
            JSONObject result = new JSONObject();
            JSONArray resultVersions = new JSONArray();
            foreach (IVersion v in AvailableBuilds)
            {
                resultVersions.Add(new JSONString(v.ToString()));
            }

            result.Add("LastWriting", resultVersions);
            return result;
        }

        /// <summary>
        /// Linear scan that stops at the first element whose Equals accepts the argument, so
        /// duplicates change nothing and an empty list gives false. The result depends on how the
        /// stored version type defines equality.
        /// </summary>
        public bool Contains(IVersion that)
        {
            for (int i = 0; i < AvailableBuilds.Count; i++)
            {
                if (AvailableBuilds[i].Equals(that))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clears the list before looking at the input, so a missing or non-array To entry leaves
        /// an empty list rather than the previous contents.
        /// </summary>
        public void LoadTo(JSONNode json)
        {
            AvailableBuilds = new List<IVersion>();

            JSONNode builds = json["To"];
            if (JSONNode.AreNotEqual(builds, null) && builds.IsArray)
            {
                // Non-string children are skipped. For an array holding a string, a number and a
                // string, at most two builds are added.
                foreach (JSONNode child in builds.AsArray.Children)
                {
                    if (JSONNode.AreNotEqual(child, null) && child.IsString)
                    {
                        // A string whose Version constructor throws is dropped and the loop goes
                        // on, so the list can be shorter than the source array with no sign of
                        // which entries were lost.
                        try
                        {
                            // Every element added by a load is a Versioning.Version, even though
                            // the field is typed IVersion.
                            Versioning.Version version = new Versioning.Version(child.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Same scan and same result as Contains.
        /// </summary>
        public bool HasBuild(IVersion that)
        {
            for (int i = 0; i < AvailableBuilds.Count; i++)
            {
                if (AvailableBuilds[i].Equals(that))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same scan and same result as Contains and HasBuild.
        /// </summary>
        public bool HasVersion(IVersion that)
        {
            for (int i = 0; i < AvailableBuilds.Count; i++)
            {
                if (AvailableBuilds[i].Equals(that))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same null-or-empty guard and result as GetFirst.
        /// </summary>
        public IVersion GetFirstBuild()
        {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0)
            {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Renders ToStartedJson in compact mode. The 6 and 0 are the starting indent and the
        /// per-level step given to the writer.
        /// </summary>
        public string ToStartedString()
        {
            JSONNode node = ToStartedJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 6, 0, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Same parse as LoadTo, reading the array under the Update key; the old list is gone even
        /// if that key is absent.
        /// </summary>
        public void LoadUpdate(JSONNode json)
        {
            AvailableBuilds = new List<IVersion>();

            JSONNode builds = json["Update"];
            if (JSONNode.AreNotEqual(builds, null) && builds.IsArray)
            {
                foreach (JSONNode child in builds.AsArray.Children)
                {
                    if (JSONNode.AreNotEqual(child, null) && child.IsString)
                    {
                        try
                        {
                            Versioning.Version version = new Versioning.Version(child.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Same parse as LoadTo. The key is the bracketed literal shown and must match the input
        /// key exactly, brackets included.
        /// </summary>
        public void LoadShortcut(JSONNode json)
        {
            AvailableBuilds = new List<IVersion>();

            JSONNode builds = json["[InternetShortcut]"];
            if (JSONNode.AreNotEqual(builds, null) && builds.IsArray)
            {
                foreach (JSONNode child in builds.AsArray.Children)
                {
                    if (JSONNode.AreNotEqual(child, null) && child.IsString)
                    {
                        try
                        {
                            Versioning.Version version = new Versioning.Version(child.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Renders ToRootJson in indent mode, starting at 6 with a step of 3 for each nesting
        /// level.
        /// </summary>
        public string ToRootString()
        {
            JSONNode node = ToRootJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 6, 3, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Same parse as LoadTo, reading the array under Attributes.
        /// </summary>
        public void LoadAttributes(JSONNode json)
        {
            AvailableBuilds = new List<IVersion>();

            JSONNode builds = json["Attributes"];
            if (JSONNode.AreNotEqual(builds, null) && builds.IsArray)
            {
                foreach (JSONNode child in builds.AsArray.Children)
                {
                    if (JSONNode.AreNotEqual(child, null) && child.IsString)
                    {
                        try
                        {
                            Versioning.Version version = new Versioning.Version(child.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Same true-on-match scan as Contains.
        /// </summary>
        public bool IsListed(IVersion that)
        {
            for (int i = 0; i < AvailableBuilds.Count; i++)
            {
                if (AvailableBuilds[i].Equals(that))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes under the same AvailableBuilds key as ToJson, so both methods produce identical
        /// nodes and FromJson can read either one.
        /// </summary>
        public JSONNode ToDefaultJson()
        {
            JSONObject result = new JSONObject();
            JSONArray resultVersions = new JSONArray();
            foreach (IVersion v in AvailableBuilds)
            {
                resultVersions.Add(new JSONString(v.ToString()));
            }

            result.Add("AvailableBuilds", resultVersions);
            return result;
        }

        /// <summary>
        /// The literal shown is used as the object's only key. An empty list still yields that key
        /// with an empty array.
        /// </summary>
        public JSONNode ToStartedJson()
        {
            JSONObject result = new JSONObject();
            JSONArray resultVersions = new JSONArray();
            foreach (IVersion v in AvailableBuilds)
            {
                resultVersions.Add(new JSONString(v.ToString()));
            }

            result.Add("] process STARTED! <===", resultVersions);
            return result;
        }

        /// <summary>
        /// Returns element 0 like GetFirst, with the same null-or-empty guard.
        /// </summary>
        public IVersion GetFirstVersion()
        {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0)
            {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Returns element 0 without comparing versions, so it is the oldest only if the source
        /// array listed builds oldest first.
        /// </summary>
        public IVersion GetOldestBuild()
        {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0)
            {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Leaves AvailableBuilds null. Until a load or assignment, the getters return null, while
        /// the membership tests and To...Json methods throw NullReferenceException when they read
        /// the list.
        /// </summary>
        public BuildsIndex() { }

        /// <summary>
        /// Returns index Count - 1 in list order. With a single element, GetFirst and GetLast
        /// return the same object.
        /// </summary>
        public IVersion GetLast()
        {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0)
            {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Reads the AvailableBuilds key that ToJson and ToDefaultJson write. A node from ToJson
        /// gives back the same builds in the same order as long as each ToString form parses back
        /// into a Version; entries that fail are dropped silently.
        /// </summary>
        public void FromJson(JSONNode json)
        {
            AvailableBuilds = new List<IVersion>();

            JSONNode builds = json["AvailableBuilds"];
            if (JSONNode.AreNotEqual(builds, null) && builds.IsArray)
            {
                foreach (JSONNode child in builds.AsArray.Children)
                {
                    if (JSONNode.AreNotEqual(child, null) && child.IsString)
                    {
                        try
                        {
                            Versioning.Version version = new Versioning.Version(child.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Inverse of Contains: a match gives false and no match gives true. An empty list
        /// therefore reports every version as excluded.
        /// </summary>
        public bool IsExcluded(IVersion that)
        {
            for (int i = 0; i < AvailableBuilds.Count; i++)
            {
                if (AvailableBuilds[i].Equals(that))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Renders ToUpdateCompletedJson in compact mode with a starting indent of 0 and a step of
        /// 2.
        /// </summary>
        public string ToUpdateCompletedString()
        {
            JSONNode node = ToUpdateCompletedJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 0, 2, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Here true is a plain object key string; a JSON boolean value stored under some other key
        /// is not read.
        /// </summary>
        public void LoadTrue(JSONNode json)
        {
            AvailableBuilds = new List<IVersion>();

            JSONNode builds = json["true"];
            if (JSONNode.AreNotEqual(builds, null) && builds.IsArray)
            {
                foreach (JSONNode child in builds.AsArray.Children)
                {
                    if (JSONNode.AreNotEqual(child, null) && child.IsString)
                    {
                        try
                        {
                            Versioning.Version version = new Versioning.Version(child.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Same true-on-match scan as Contains.
        /// </summary>
        public bool IsKnown(IVersion that)
        {
            for (int i = 0; i < AvailableBuilds.Count; i++)
            {
                if (AvailableBuilds[i].Equals(that))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Renders ToLastWritingJson in indent mode, starting at 1 with a step of 8 for each level.
        /// </summary>
        public string ToLastWritingString()
        {
            JSONNode node = ToLastWritingJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 1, 8, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Returns element 0 by position, like GetOldestBuild.
        /// </summary>
        public IVersion GetOldestVersion()
        {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0)
            {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Same inverted scan as IsExcluded, so it returns true for any version when the list is
        /// empty.
        /// </summary>
        public bool IsMissing(IVersion that)
        {
            for (int i = 0; i < AvailableBuilds.Count; i++)
            {
                if (AvailableBuilds[i].Equals(that))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Counterpart of FromJson. For builds a then b, it gives an AvailableBuilds array of two
        /// strings in that order. An empty list still writes the key with an empty array.
        /// </summary>
        public JSONNode ToJson()
        {
            JSONObject result = new JSONObject();
            JSONArray resultVersions = new JSONArray();
            foreach (IVersion v in AvailableBuilds)
            {
                resultVersions.Add(new JSONString(v.ToString()));
            }

            result.Add("AvailableBuilds", resultVersions);
            return result;
        }

        /// <summary>
        /// Renders ToStoreJson in indent mode, starting at 0 with a step of 8.
        /// </summary>
        public string ToStoreString()
        {
            JSONNode node = ToStoreJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 0, 8, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Renders ToDefaultJson in compact mode with the numbers 3 and 3.
        /// </summary>
        public string ToDefaultString()
        {
            JSONNode node = ToDefaultJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 3, 3, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Same null-or-empty guard as GetLast; returns the element at the highest index.
        /// </summary>
        public IVersion GetLastBuild()
        {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0)
            {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Same array building as ToJson under the DownloadEx key. No string method in this class
        /// renders this node.
        /// </summary>
        public JSONNode ToDownloadExJson()
        {
            JSONObject result = new JSONObject();
            JSONArray resultVersions = new JSONArray();
            foreach (IVersion v in AvailableBuilds)
            {
                resultVersions.Add(new JSONString(v.ToString()));
            }

            result.Add("DownloadEx", resultVersions);
            return result;
        }

        /// <summary>
        /// Renders the same node as ToStartedString, but in indent mode with a start of 6 and a
        /// step of 6.
        /// </summary>
        public string ToStartedIndentedString()
        {
            JSONNode node = ToStartedJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 6, 6, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// The literal shown is the only key, holding every element's ToString in list order.
        /// </summary>
        public JSONNode ToCompletedJson()
        {
            JSONObject result = new JSONObject();
            JSONArray resultVersions = new JSONArray();
            foreach (IVersion v in AvailableBuilds)
            {
                resultVersions.Add(new JSONString(v.ToString()));
            }

            result.Add("] process COMPLETED! <===", resultVersions);
            return result;
        }

        /// <summary>
        /// Same array building under the Operation key. No string method in this class renders it.
        /// </summary>
        public JSONNode ToOperationJson()
        {
            JSONObject result = new JSONObject();
            JSONArray resultVersions = new JSONArray();
            foreach (IVersion v in AvailableBuilds)
            {
                resultVersions.Add(new JSONString(v.ToString()));
            }

            result.Add("Operation", resultVersions);
            return result;
        }

        /// <summary>
        /// Compact text of ToJson. Parsed back into a node, it is the input FromJson reads.
        /// </summary>
        public string ToJsonString()
        {
            JSONNode node = ToJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 1, 0, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Returns the element at the highest index by position; no version comparison is made.
        /// </summary>
        public IVersion GetLastVersion()
        {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0)
            {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// The key is matched literally, braces and {0} included; no string formatting is applied
        /// before the lookup.
        /// </summary>
        public void LoadChunkSize(JSONNode json)
        {
            AvailableBuilds = new List<IVersion>();

            JSONNode builds = json["Chunk size cannot be less than {0}"];
            if (JSONNode.AreNotEqual(builds, null) && builds.IsArray)
            {
                foreach (JSONNode child in builds.AsArray.Children)
                {
                    if (JSONNode.AreNotEqual(child, null) && child.IsString)
                    {
                        try
                        {
                            Versioning.Version version = new Versioning.Version(child.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the last element by list position, which is the latest only if the source array
        /// ended with the newest build.
        /// </summary>
        public IVersion GetLatestBuild()
        {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0)
            {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Same inverted scan as IsExcluded and IsMissing.
        /// </summary>
        public bool IsRejected(IVersion that)
        {
            for (int i = 0; i < AvailableBuilds.Count; i++)
            {
                if (AvailableBuilds[i].Equals(that))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same parse as LoadTo, reading the array under Initialize.
        /// </summary>
        public void LoadInitialize(JSONNode json)
        {
            AvailableBuilds = new List<IVersion>();

            JSONNode builds = json["Initialize"];
            if (JSONNode.AreNotEqual(builds, null) && builds.IsArray)
            {
                foreach (JSONNode child in builds.AsArray.Children)
                {
                    if (JSONNode.AreNotEqual(child, null) && child.IsString)
                    {
                        try
                        {
                            Versioning.Version version = new Versioning.Version(child.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the same element as GetLatestBuild.
        /// </summary>
        public IVersion GetLatestVersion()
        {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0)
            {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Renders ToInitializingJson in indent mode, starting at 4 with a step of 2.
        /// </summary>
        public string ToInitializingString()
        {
            JSONNode node = ToInitializingJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 4, 2, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Renders the same node as ToRootString, but in compact mode with 0 and 8.
        /// </summary>
        public string ToRootCompactString()
        {
            JSONNode node = ToRootJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 0, 8, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// The literal shown, leading dot included, is the only key of the output object.
        /// </summary>
        public JSONNode ToStoreJson()
        {
            JSONObject result = new JSONObject();
            JSONArray resultVersions = new JSONArray();
            foreach (IVersion v in AvailableBuilds)
            {
                resultVersions.Add(new JSONString(v.ToString()));
            }

            result.Add(".DS_Store", resultVersions);
            return result;
        }

        /// <summary>
        /// The key ends with a space, so an input key without that trailing space does not match
        /// and the list stays empty.
        /// </summary>
        public void LoadRetries(JSONNode json)
        {
            AvailableBuilds = new List<IVersion>();

            JSONNode builds = json["All retries have been tried for "];
            if (JSONNode.AreNotEqual(builds, null) && builds.IsArray)
            {
                foreach (JSONNode child in builds.AsArray.Children)
                {
                    if (JSONNode.AreNotEqual(child, null) && child.IsString)
                    {
                        try
                        {
                            Versioning.Version version = new Versioning.Version(child.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// The literal shown, period included, is the output's only key.
        /// </summary>
        public JSONNode ToUpdateCompletedJson()
        {
            JSONObject result = new JSONObject();
            JSONArray resultVersions = new JSONArray();
            foreach (IVersion v in AvailableBuilds)
            {
                resultVersions.Add(new JSONString(v.ToString()));
            }

            result.Add("Launcher update completed.", resultVersions);
            return result;
        }

        /// <summary>
        /// The key is a long literal with escaped backslashes. Each doubled backslash stands for
        /// one backslash in the key, and the input key must match character for character.
        /// </summary>
        public void LoadRepairer(JSONNode json)
        {
            AvailableBuilds = new List<IVersion>();

            JSONNode builds = json["D:\\UnityProjects\\Git\\TALVAREN\\TALVAREN-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\Repairer.cs"];
            if (JSONNode.AreNotEqual(builds, null) && builds.IsArray)
            {
                foreach (JSONNode child in builds.AsArray.Children)
                {
                    if (JSONNode.AreNotEqual(child, null) && child.IsString)
                    {
                        try
                        {
                            Versioning.Version version = new Versioning.Version(child.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Renders ToStartedJson in indent mode, starting at 5 with a step of 6.
        /// </summary>
        public string ToStartedPaddedString()
        {
            JSONNode node = ToStartedJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 5, 6, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Returns element 0 by position, like the other first-element getters.
        /// </summary>
        public IVersion GetEarliestBuild()
        {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0)
            {
                return null;
            }

            return AvailableBuilds.First();
        }

        /// <summary>
        /// Same parse as LoadTo, reading the array under the underscore-separated key shown.
        /// </summary>
        public void LoadSafeModeLock(JSONNode json)
        {
            AvailableBuilds = new List<IVersion>();

            JSONNode builds = json["patch_tmp_safemode_lock"];
            if (JSONNode.AreNotEqual(builds, null) && builds.IsArray)
            {
                foreach (JSONNode child in builds.AsArray.Children)
                {
                    if (JSONNode.AreNotEqual(child, null) && child.IsString)
                    {
                        try
                        {
                            Versioning.Version version = new Versioning.Version(child.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Uses a single slash as the object's only key; ToRootString and ToRootCompactString
        /// render this node.
        /// </summary>
        public JSONNode ToRootJson()
        {
            JSONObject result = new JSONObject();
            JSONArray resultVersions = new JSONArray();
            foreach (IVersion v in AvailableBuilds)
            {
                resultVersions.Add(new JSONString(v.ToString()));
            }

            result.Add("/", resultVersions);
            return result;
        }

        /// <summary>
        /// Renders ToInitializingJson in compact mode with 2 and 7.
        /// </summary>
        public string ToInitializingCompactString()
        {
            JSONNode node = ToInitializingJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 2, 7, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// The key starts with a newline character and ends with a space, and both must appear in
        /// the input key for a match.
        /// </summary>
        public void LoadRemoteUrl(JSONNode json)
        {
            AvailableBuilds = new List<IVersion>();

            JSONNode builds = json["\nRemote URL => "];
            if (JSONNode.AreNotEqual(builds, null) && builds.IsArray)
            {
                foreach (JSONNode child in builds.AsArray.Children)
                {
                    if (JSONNode.AreNotEqual(child, null) && child.IsString)
                    {
                        try
                        {
                            Versioning.Version version = new Versioning.Version(child.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// The literal shown, ellipsis included, is the only key. ToInitializingString and
        /// ToInitializingCompactString render it.
        /// </summary>
        public JSONNode ToInitializingJson()
        {
            JSONObject result = new JSONObject();
            JSONArray resultVersions = new JSONArray();
            foreach (IVersion v in AvailableBuilds)
            {
                resultVersions.Add(new JSONString(v.ToString()));
            }

            result.Add("Update context initializing...", resultVersions);
            return result;
        }

        /// <summary>
        /// Starts the scan at index 1, so element 0 is never compared. For a list [a, b], the
        /// argument a gives false unless a also equals b, and any list shorter than two elements
        /// gives false.
        /// </summary>
        public bool ContainsAfterFirst(IVersion that)
        {
            for (int i = 1; i < AvailableBuilds.Count; i++)
            {
                if (AvailableBuilds[i].Equals(that))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same parse as LoadTo, reading the array under the key shown.
        /// </summary>
        public void LoadLauncherUpdates(JSONNode json)
        {
            AvailableBuilds = new List<IVersion>();

            JSONNode builds = json["StartCheckingForLauncherUpdates"];
            if (JSONNode.AreNotEqual(builds, null) && builds.IsArray)
            {
                foreach (JSONNode child in builds.AsArray.Children)
                {
                    if (JSONNode.AreNotEqual(child, null) && child.IsString)
                    {
                        try
                        {
                            Versioning.Version version = new Versioning.Version(child.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Renders ToJson in indent mode with a start of 2 and a step of 2; the node is the same
        /// one ToJsonString writes compactly.
        /// </summary>
        public string ToJsonIndentedString()
        {
            JSONNode node = ToJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 2, 2, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Same parse as LoadTo. The key is the filename-like literal shown, matched exactly.
        /// </summary>
        public void LoadDebugReport(JSONNode json)
        {
            AvailableBuilds = new List<IVersion>();

            JSONNode builds = json["debug_report_pregame.txt"];
            if (JSONNode.AreNotEqual(builds, null) && builds.IsArray)
            {
                foreach (JSONNode child in builds.AsArray.Children)
                {
                    if (JSONNode.AreNotEqual(child, null) && child.IsString)
                    {
                        try
                        {
                            Versioning.Version version = new Versioning.Version(child.Value);
                            AvailableBuilds.Add(version);
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the last element by position, with the same guard as GetLast.
        /// </summary>
        public IVersion GetNewestBuild()
        {
            if (AvailableBuilds == null || AvailableBuilds.Count == 0)
            {
                return null;
            }

            return AvailableBuilds.Last();
        }

        /// <summary>
        /// Renders ToStartedJson in indent mode, starting at 0 with a step of 4.
        /// </summary>
        public string ToStartedShortString()
        {
            JSONNode node = ToStartedJson();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 0, 4, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Same array building under the ExecutableToRun key. No string method in this class
        /// renders it.
        /// </summary>
        public JSONNode ToExecutableJson()
        {
            JSONObject result = new JSONObject();
            JSONArray resultVersions = new JSONArray();
            foreach (IVersion v in AvailableBuilds)
            {
                resultVersions.Add(new JSONString(v.ToString()));
            }

            result.Add("ExecutableToRun", resultVersions);
            return result;
        }
    }
}
