// Stand-in of the iTween plug-in (Bob Berkebile / Pixelplacement): MoveTo along a path as a
// component on the moved object, PutOnPath, PathLength and Stop.
// Paths are straight segments between the points (no curve), and a place on a path is found by
// arc length: percent 0.5 is half of the summed segment lengths, so moves run at even speed.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A running move, added to the object it moves by MoveTo; its Update moves the object along the
/// path and removes the component at the end.
/// </summary>
public class iTween : MonoBehaviour
{
    /// <summary>
    /// The ease of a move; src/ uses linear (even speed).
    /// </summary>
    public enum EaseType
    {
        linear
    }

    /// <summary>
    /// What a move does at its end: stop (none), start over (loop), or go back (pingPong).
    /// </summary>
    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    Vector3[] path;
    float time = 1f;
    EaseType easeType = EaseType.linear;
    LoopType loopType = LoopType.none;
    string onComplete;
    float elapsed;
    bool backwards;
    bool stopped;

    /// <summary>
    /// Moves the object along a path. Keys (any case): "path" (Vector3[] or Transform[], world
    /// points), "time" (seconds for the whole path, default 1), "easetype", "looptype",
    /// "oncomplete" (method sent to the object when a move with looptype none ends), "movetopath"
    /// (default true: starts from where the object is; false: starts at the first point). A new
    /// move replaces a running one on the same object.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null)
        {
            return;
        }
        var a = new Hashtable();
        foreach (DictionaryEntry e in args)
        {
            a[e.Key.ToString().ToLowerInvariant()] = e.Value;
        }
        Vector3[] points = ReadPath(a["path"]);
        if (points == null || points.Length == 0)
        {
            Debug.LogError("iTween.MoveTo needs a \"path\" of Vector3[] or Transform[] points");
            return;
        }
        bool moveToPath = a.ContainsKey("movetopath") ? Convert.ToBoolean(a["movetopath"]) : true;
        if (moveToPath && target.transform.position != points[0])
        {
            var withStart = new Vector3[points.Length + 1];
            withStart[0] = target.transform.position;
            Array.Copy(points, 0, withStart, 1, points.Length);
            points = withStart;
        }

        Stop(target);
        var tween = target.AddComponent<iTween>();
        tween.path = points;
        if (a.ContainsKey("time"))
        {
            tween.time = Convert.ToSingle(a["time"], System.Globalization.CultureInfo.InvariantCulture);
        }
        if (a.ContainsKey("easetype"))
        {
            tween.easeType = ReadEnum<EaseType>(a["easetype"]);
        }
        if (a.ContainsKey("looptype"))
        {
            tween.loopType = ReadEnum<LoopType>(a["looptype"]);
        }
        tween.onComplete = a["oncomplete"] as string;
    }

    /// <summary>
    /// Places the object at the fraction (0..1, clamped) of the path's length.
    /// </summary>
    public static void PutOnPath(GameObject target, Vector3[] path, float percent)
    {
        if (target == null || path == null || path.Length == 0)
        {
            return;
        }
        target.transform.position = PointOnPath(path, percent);
    }

    /// <summary>
    /// The sum of the lengths of the path's segments.
    /// </summary>
    public static float PathLength(Vector3[] path)
    {
        float length = 0f;
        if (path == null)
        {
            return length;
        }
        for (int i = 0; i + 1 < path.Length; i++)
        {
            length += Vector3.Distance(path[i], path[i + 1]);
        }
        return length;
    }

    /// <summary>
    /// Stops and removes every move running on the object; the object stays where it is.
    /// </summary>
    public static void Stop(GameObject target)
    {
        if (target == null)
        {
            return;
        }
        foreach (var tween in target.GetComponents<iTween>())
        {
            tween.stopped = true;
            Destroy(tween);
        }
    }

    void Update()
    {
        if (stopped)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed < time)
        {
            Place(elapsed / time);
            return;
        }
        if (loopType == LoopType.none)
        {
            Place(1f);
            stopped = true;
            Destroy(this);
            if (!string.IsNullOrEmpty(onComplete))
            {
                gameObject.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
            }
            return;
        }
        if (time <= 0f)
        {
            Place(1f);
            return;
        }
        while (elapsed >= time)
        {
            elapsed -= time;
            if (loopType == LoopType.pingPong)
            {
                backwards = !backwards;
            }
        }
        Place(elapsed / time);
    }

    /// <summary>
    /// Puts the object at the eased fraction of the path, from the far end when going back.
    /// </summary>
    void Place(float t)
    {
        float p = Ease(easeType, Mathf.Clamp01(t));
        transform.position = PointOnPath(path, backwards ? 1f - p : p);
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.linear:
            default:
                return t;
        }
    }

    static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        if (path.Length == 1)
        {
            return path[0];
        }
        float total = PathLength(path);
        if (float.IsNaN(percent) || total <= 0f)
        {
            return path[0];
        }
        float d = Mathf.Clamp01(percent) * total;
        for (int i = 0; i + 1 < path.Length; i++)
        {
            float seg = Vector3.Distance(path[i], path[i + 1]);
            if (d <= seg || i + 2 == path.Length)
            {
                return seg > 0f ? Vector3.Lerp(path[i], path[i + 1], d / seg) : path[i + 1];
            }
            d -= seg;
        }
        return path[path.Length - 1];
    }

    static Vector3[] ReadPath(object value)
    {
        if (value is Vector3[] points)
        {
            return (Vector3[])points.Clone();
        }
        if (value is Transform[] transforms)
        {
            var result = new Vector3[transforms.Length];
            for (int i = 0; i < transforms.Length; i++)
            {
                result[i] = transforms[i].position;
            }
            return result;
        }
        return null;
    }

    static T ReadEnum<T>(object value) where T : struct
    {
        if (value is T e)
        {
            return e;
        }
        return (T)Enum.Parse(typeof(T), value.ToString(), true);
    }
}
