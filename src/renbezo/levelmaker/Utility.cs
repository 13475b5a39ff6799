/*
 * Converts strings to typed values, returning a default for null or empty text; the JSON readers
 * use these. Also builds one mesh from all child meshes, expressed in a given space, and a
 * renderer bounding box centred in an object's local space, for colliders. Creates parameter
 * objects from a class name through reflection.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace renbezo.levelmaker
{
    public static class Utility
    {
        /// <summary>
        /// Null or empty text gives defaultVal; otherwise Convert throws, for example
        /// FormatException for "abc" and OverflowException for "3000000000".
        /// </summary>
        public static int StringToInt32(string val, int defaultVal = 0)
        {
            if (string.IsNullOrEmpty(val))
                return defaultVal;
            return Convert.ToInt32(val);
        }

        public static uint StringToUInt32(string val, uint defaultVal = 0)
        {
            if (string.IsNullOrEmpty(val))
                return defaultVal;
            return Convert.ToUInt32(val);
        }

        /// <summary>
        /// Parses with the current culture's number format; text that cannot be parsed throws.
        /// </summary>
        public static float StringToSingle(string val, float defaultVal = 0)
        {
            if (string.IsNullOrEmpty(val))
                return defaultVal;
            return Convert.ToSingle(val);
        }

        public static string StringToString(string val, string defaultVal = "")
        {
            if (string.IsNullOrEmpty(val))
                return defaultVal;
            return Convert.ToString(val);
        }

        public static bool StringToBoolean(string val, bool defaultVal = false)
        {
            if (string.IsNullOrEmpty(val))
                return defaultVal;
            // Accepts "true" or "false" in any letter case; any other text throws FormatException.
            return Convert.ToBoolean(val);
        }

        public static T StringToEnum<T>(string val, T defaultVal = default(T))
        {
            if (string.IsNullOrEmpty(val))
                return defaultVal;
            // Matching ignores case, so "touch" gives Touch; an unknown name throws
            // ArgumentException.
            return (T)Enum.Parse(typeof(T), val, true);
        }

        /// <summary>
        /// Chooses a converter by T, boxing defaultVal to cast it to the concrete type and unboxing
        /// the result back to T; only int, uint, float, bool and string are supported, and other
        /// types throw NotSupportedException.
        /// </summary>
        public static T StringToGeneral<T>(string val, T defaultVal = default(T))
        {
            var readVal = (object)defaultVal;
            object result = null;
            var constT = typeof(T);
            if (constT == typeof(int))
            {
                readVal = (object)defaultVal;
                result = StringToInt32(val, (int)readVal);
            }
            else if (constT == typeof(uint))
            {
                readVal = (object)defaultVal;
                result = StringToUInt32(val, (uint)readVal);
            }
            else if (constT == typeof(float))
            {
                readVal = (object)defaultVal;
                result = StringToSingle(val, (float)readVal);
            }
            else if (constT == typeof(bool))
            {
                readVal = (object)defaultVal;
                result = StringToBoolean(val, (bool)readVal);
            }
            else if (constT == typeof(string))
            {
                readVal = (object)defaultVal;
                result = StringToString(val, (string)readVal);
            }
            else
            {
                throw new NotSupportedException(string.Format("Not Support Type: {0} Convert!", constT.Name));
            }
            return (T)result;
        }

        /// <summary>
        /// 合并Mesh
        /// </summary>
        /// <param name="go"></param>
        /// <returns></returns>
        public static Mesh CombineMeshes(GameObject go, Matrix4x4 toLocal)
        {
            if (go == null)
            {
                return null;
            }
            // Inactive children are included, so hidden parts are merged as well.
            MeshFilter[] meshFilters = go.GetComponentsInChildren<MeshFilter>(true);
            if (meshFilters == null || meshFilters.Length < 1)
            {
                return null;
            }
            CombineInstance[] combine = new CombineInstance[meshFilters.Length];
            for (int i = 0; i < combine.Length; i++)
            {
                combine[i].mesh = meshFilters[i].sharedMesh;
                // Each child's local-to-world matrix is followed by toLocal; with a root's
                // worldToLocalMatrix, every vertex ends up in the root's local space.
                combine[i].transform = toLocal * meshFilters[i].transform.localToWorldMatrix;
            }
            Mesh mesh = new Mesh();
            mesh.CombineMeshes(combine);
            return mesh;
        }

        /// <summary>
        /// 获取物体在本地的包围盒
        /// </summary>
        /// <param name="go"></param>
        /// <returns></returns>
        public static Bounds GetBounds(GameObject go)
        {
            // Starts as a zero-size box at the pivot, so the result always contains the pivot.
            Bounds bounds = new Bounds(go.transform.position, Vector3.zero);
            Renderer[] renders = go.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renders.Length; i++)
            {
                if (renders[i] == null)
                {
                    continue;
                }
                // Renderers with default bounds are skipped so they do not stretch the box to the
                // world origin.
                if (renders[i].bounds == default(Bounds))
                {
                    continue;
                }
                bounds.Encapsulate(renders[i].bounds);
            }
            // Only the center is moved to local space, and the size keeps its world-axis extents.
            // Example: pivot at (10,0,0) with no rotation, and a renderer box centred at (10,1,0)
            // with size (2,2,2); the result is center (0,1,0), size (2,2,2).
            bounds.center = go.transform.InverseTransformPoint(bounds.center);
            return bounds;
        }

        /// <summary>
        /// Resolves the name inside renbezo.levelmaker; for example "IIParam_Move" creates
        /// renbezo.levelmaker.IIParam_Move. An unknown name or a missing parameterless constructor
        /// throws, which is logged, and null is returned.
        /// </summary>
        public static InteractItemParam CreateInteractItemParam(string className)
        {
            try
            {
                var t = Assembly.GetExecutingAssembly().GetType("renbezo.levelmaker." + className);
                return (InteractItemParam)Activator.CreateInstance(t);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
            return null;
        }
    }
}
