/*
 * Converts a list of patch entries to and from a JSON object holding one "Patches" array, with
 * each element handled by PatchIndexEntry's own ToJson and FromJson.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Launcher.Core
{
    [Serializable]
    public class PatchIndex : IJsonSerializable
    {
        public List<PatchIndexEntry> Patches;

        public PatchIndex()
        {
        }

        public JSONNode ToJson()
        {
            JSONObject p = new JSONObject();
            JSONArray patchesJSON = new JSONArray();
            foreach (PatchIndexEntry patch in Patches)
            {
                patchesJSON.Add(patch.ToJson());
            }

            p.Add("Patches", patchesJSON);
            return p;
        }

        public void FromJson(JSONNode jsonObject)
        {
            if (jsonObject.HasKey("Patches"))
            {
                JSONArray patchesJSON = jsonObject["Patches"].AsArray;
                // Replaces any existing list rather than appending, with capacity set to the array
                // length.
                Patches = new List<PatchIndexEntry>(patchesJSON.Count);

                for (int i = 0; i < patchesJSON.Count; i++)
                {
                    JSONNode patchJson = patchesJSON[i];
                    // Each element becomes a new entry that reads its own fields from its JSON
                    // node.
                    PatchIndexEntry patch = new PatchIndexEntry();
                    patch.FromJson(patchJson);
                    Patches.Add(patch);
                }
            }
            else
            {
                // A missing key yields an empty list, so earlier contents are cleared.
                Patches = new List<PatchIndexEntry>();
            }
        }
    }
}
