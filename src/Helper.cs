using System;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

public static class Helper
{
    /// <summary>
    /// The first descendant of that name, depth first, or null.
    /// </summary>
    public static Transform FindChildByName(Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindChildByName(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// A new list of the points moved from the transform's space to world space.
    /// </summary>
    public static List<Vector3> ToWorldPoints(Transform transform, List<Vector3> points)
    {
        List<Vector3> world = new List<Vector3>();
        foreach (Vector3 p in points)
        {
            world.Add(transform.TransformPoint(p));
        }
        return world;
    }

    /// <summary>
    /// Shuffles the list in place; the same seed gives the same order.
    /// </summary>
    public static void RandomList<T>(this List<T> list, int seed)
    {
        System.Random random = new System.Random(seed);
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    /// <summary>
    /// Calls the action on every material of the object's renderers, shared ones when asked.
    /// </summary>
    public static void ForEachMaterial(GameObject obj, Action<Material> action, bool shared = false)
    {
        foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>(true))
        {
            foreach (Material mat in shared ? renderer.sharedMaterials : renderer.materials)
            {
                if (mat != null)
                {
                    action(mat);
                }
            }
        }
    }

    /// <summary>
    /// The [Description] text of an enum value, or its name without one.
    /// </summary>
    public static string GetDescription(Enum value)
    {
        var field = value.GetType().GetField(value.ToString());
        if (field != null)
        {
            var attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
            {
                return attributes[0].Description;
            }
        }
        return value.ToString();
    }
}
