/*
 * Keeps a list of level interact items in a ScriptableObject loaded from a Resources path, and
 * supplies a comparer that sorts those items by depth, highest z first.
 */
using System.Collections.Generic;

namespace renbezo.levelmaker
{
    using System.Collections.Generic;
    using UnityEngine;

    public class LMAssets : ScriptableObject
    {
        [SerializeField]
        public List<InteractItem> innerList = new List<InteractItem>();
        public static string ItemFolder { get { return "Interact"; } }
        public static List<InteractItem> LoadFile(string name)
        {
                LMAssets lmAsset = Resources.Load<LMAssets>(name);
            return lmAsset.innerList;
        }

        public class ZOrderComparer : IComparer<InteractItem>
        {
            public int Compare(InteractItem x, InteractItem y)
            {
                float xz = x.position.z;
                float yz = y.position.z;
                // Sorts descending by z: an item at z 5 comes before one at z 2, and equal z
                // returns 0.
                if (xz > yz)
                {
                    return -1;
                }
                else if (xz < yz)
                {
                    return 1;
                }
                return 0;
            }
        }
    }
}
