/*
 * Converts a Vector3 to a Hashtable with keys x, y and z and back, and tests for the zero vector.
 */
using System;
using System.Collections;
using UnityEngine;

namespace renbezo.levelmaker
{
    /// <summary>
    /// Vector拓展方法
    /// </summary>
    [Serializable]
	public static class Vector3Extend
    {
        public static Hashtable SerializeTable(this Vector3 v3)
        {
            return new Hashtable
            {
                {"x", v3.x},
                {"y", v3.y},
                {"z", v3.z},
            };
        }
        public static Vector3 DeserializeTable(this Vector3 v3, Hashtable data)
        {
            // All three keys must be present, because a missing key yields null and ToString
            // throws; v3 is a copy, so callers must use the returned value.
            v3.x = Utility.StringToSingle(data["x"].ToString(), 0);
            v3.y = Utility.StringToSingle(data["y"].ToString(), 0);
            v3.z = Utility.StringToSingle(data["z"].ToString(), 0);
            return v3;
        }
        public static bool IsDefault(this Vector3 v3)
        {
            return v3.x.Equals(0f) && v3.y.Equals(0f) && v3.z.Equals(0f);
        }
    }
}
