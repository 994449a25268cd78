/*
 * Holds named lists of chunk names set in the inspector and exposes them through a static instance
 * assigned in Awake. The static properties report whether custom sets are enabled, the active
 * set's name, and that set's chunk list. The active set is chosen by a static name that starts as
 * "default", and a lookup by an unknown name logs and returns null. GetMixedChunkSet builds one
 * list by interleaving all sets.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Alrenix.Baseball
{
    public class DebugManager : MonoBehaviour
    {

        [System.Serializable]
        public class ChunkSet
        {
            public string setName;
            public string[] chunkNames;
        }

        public static DebugManager Instance;

        public bool EnableCustomChunkSets;

        public static string ActiveChunkSet = "default";
        public ChunkSet[] CustomChunkSets;

        private void Awake()
        {
            Instance = this;
        }

        private string[] GetChunkSet(string name)
        {
            // FirstOrDefault takes the first set whose name matches exactly, so when two sets
            // share a name the later one is never returned.
            var res = CustomChunkSets.FirstOrDefault(x => x.setName.Equals(name));
            if (res != null) return res.chunkNames;
            else Debug.Log("Could not load chunkset with name " + name + "!");
            return null;
        }

        public string[] GetChunkSetNames()
        {
            List<string> names = new List<string>();
            foreach(var set in CustomChunkSets)
            {
                names.Add(set.setName);
            }
            return names.ToArray();
        }

        public string[] GetMixedChunkSet()
        {
            List<string> mixed = new List<string>();
            int max = -1;
            // Takes the length of the longest set. With no sets, max stays -1, the loop below
            // never runs, and the result is an empty array.
            for (int i=0;i< CustomChunkSets.Length; i ++)
                max = Mathf.Max(max, CustomChunkSets[i].chunkNames.Length);
            // Takes one name from each set per round. For sets {a,b,c} and {d}, max is 3 and the
            // rounds add a,d then b then c, giving a, d, b, c.
            for (int j=0; j<max; j++)
            {
                for (int k = 0; k < CustomChunkSets.Length; k++)
                    if (CustomChunkSets[k].chunkNames.Length > j) mixed.Add(CustomChunkSets[k].chunkNames[j]);
            }
            return mixed.ToArray();
    }

        public static bool CustomChunkSetsEnabled
        {
            get
            {
                return Instance != null && Instance.EnableCustomChunkSets;
            }
        }

        public static string CustomChunkSetName
        {
            get
            {
                return Instance == null ? "default" : ActiveChunkSet;
            }
        }
        
        public static string[] CustomChunkSetArray
        {
            get
            {
                return Instance.GetChunkSet(CustomChunkSetName);
            }
        }
    }
}
