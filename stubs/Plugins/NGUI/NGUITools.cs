// Stand-in of NGUI: NGUITools, the helpers the game calls (children, activity, components, layers).
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// A copy of the prefab made a child of the parent, keeping the prefab's local position,
    /// rotation and scale; the copy's root takes the parent's layer. Its Awake runs once it is
    /// parented (not at all while the parent is inactive).
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        if (parent == null)
        {
            return Object.Instantiate(prefab);
        }
        GameObject go = Object.Instantiate(prefab, parent.transform, false);
        go.layer = parent.layer;
        return go;
    }

    /// <summary>
    /// Activates or deactivates the object (its own active state).
    /// </summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
        {
            go.SetActive(state);
        }
    }

    /// <summary>
    /// Whether the object is alive and active in the hierarchy.
    /// </summary>
    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    /// <summary>
    /// The object's component of type T, added when it has none.
    /// </summary>
    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }

    /// <summary>
    /// Sets the layer of the object and of everything below it.
    /// </summary>
    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i).gameObject, layer);
        }
    }
}
