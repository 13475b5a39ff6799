// Stand-in of NGUI: the UI camera's taps (the `click` and `type` input commands) and the
// "windows:" section that the `screen` command prints.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Registers the NGUI input commands and screen section with the engine stand-in.
/// </summary>
internal static class NGUIInput
{
    const float VisibleAlpha = 0.01f;
    const int MaxLabelsPerWindow = 12;
    const int MaxLabelLength = 100;

    static readonly Regex Markup = new Regex(@"\[(?:[0-9a-fA-F]{6}(?:[0-9a-fA-F]{2})?|-|/?(?:b|i|u|s|c|sub|sup|url(?:=[^\]]*)?))\]");

    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Engine.RegisterCommand("click", Click);
        Engine.RegisterCommand("type", TypeText);
        Engine.RegisterScreenReporter(Report);
    }

    /// <summary>
    /// `click name`: press, release and click on the active UI object of that name, then a frame.
    /// </summary>
    static void Click(string[] args)
    {
        if (args.Length == 0)
        {
            Debug.LogError("click: give the name of an object");
            return;
        }
        string name = string.Join(" ", args);
        GameObject go = FindTarget(name, null);
        if (go == null)
        {
            Debug.LogError("click: no active object named '" + name + "'");
            return;
        }
        if (Tappable(go, "click " + name))
        {
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            if (go != null && go.activeInHierarchy)
            {
                go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            }
            if (go != null && go.activeInHierarchy)
            {
                go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }
        Engine.Step();
    }

    /// <summary>
    /// `type name text...`: sets the value of the active UIInput of that name, then a frame.
    /// </summary>
    static void TypeText(string[] args)
    {
        if (args.Length == 0)
        {
            Debug.LogError("type: give the name of an input and the text");
            return;
        }
        string name = args[0];
        string text = string.Join(" ", args.Skip(1));
        GameObject go = FindTarget(name, g => g.GetComponent<UIInput>() != null);
        if (go == null)
        {
            Debug.LogError(FindTarget(name, null) == null ? "type: no active object named '" + name + "'" : "type: '" + name + "' has no UIInput");
            return;
        }
        if (Tappable(go, "type " + name))
        {
            go.GetComponent<UIInput>().value = text;
        }
        Engine.Step();
    }

    /// <summary>
    /// Whether a finger can reach the object; prints why not.
    /// </summary>
    static bool Tappable(GameObject go, string what)
    {
        var cams = UnityEngine.Object.FindObjectsOfType<UICamera>().Where(c => c.enabled).ToArray();
        if (cams.Length > 0 && !cams.Any(c => c.useTouch || c.useMouse))
        {
            Debug.Log(what + ": ignored, UI input is off (UICamera useTouch and useMouse are false)");
            return false;
        }
        if (!IsVisible(go))
        {
            Debug.Log(what + ": ignored, the object is not visible (alpha 0 or its widget disabled)");
            return false;
        }
        if (!CanHit(go))
        {
            Debug.Log(what + ": ignored, the button is disabled");
            return false;
        }
        return true;
    }

    /// <summary>
    /// The UI roots: the UIRoot objects, or without any, the top objects holding widgets or panels.
    /// </summary>
    static List<Transform> Roots()
    {
        var roots = UnityEngine.Object.FindObjectsOfType<UIRoot>().Select(r => r.transform).Distinct().ToList();
        if (roots.Count == 0)
        {
            roots = UnityEngine.Object.FindObjectsOfType<Transform>()
                .Where(t => t.parent == null && t.GetComponentsInChildren<UIRect>().Length > 0)
                .ToList();
        }
        return roots.Where(r => !roots.Any(o => o != r && r.IsChildOf(o))).ToList();
    }

    static void Collect(Transform t, List<Transform> list)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        list.Add(t);
        for (int i = 0; i < t.childCount; i++)
        {
            Collect(t.GetChild(i), list);
        }
    }

    /// <summary>
    /// The active object of that name passing the filter, searched under the UI roots first, then
    /// among all active objects; of several, a visible and enabled one on the highest panel depth,
    /// the last in hierarchy order on a tie.
    /// </summary>
    static GameObject FindTarget(string name, Func<GameObject, bool> filter)
    {
        var under = new List<Transform>();
        foreach (var r in Roots())
        {
            if (r.gameObject.activeInHierarchy)
            {
                Collect(r, under);
            }
        }
        Func<Transform, bool> match = t => t.name == name && t.gameObject.activeInHierarchy && (filter == null || filter(t.gameObject));
        var found = under.Where(match).ToList();
        if (found.Count == 0)
        {
            found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(match).ToList();
        }
        if (found.Count == 0)
        {
            return null;
        }
        Transform best = null;
        int bestReady = -1;
        int bestDepth = int.MinValue;
        foreach (var t in found)
        {
            int ready = IsVisible(t.gameObject) && CanHit(t.gameObject) ? 1 : 0;
            int depth = PanelDepth(t);
            if (ready > bestReady || ready == bestReady && depth >= bestDepth)
            {
                best = t;
                bestReady = ready;
                bestDepth = depth;
            }
        }
        return best.gameObject;
    }

    static int PanelDepth(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var p = t.GetComponent<UIPanel>();
            if (p != null)
            {
                return p.depth;
            }
        }
        return 0;
    }

    /// <summary>
    /// Active in the hierarchy, its own widgets enabled, and its alpha times the alphas of the
    /// widgets and panels above it above 0.01 (a disabled panel above hides it).
    /// </summary>
    static bool IsVisible(GameObject go)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return false;
        }
        foreach (var w in go.GetComponents<UIWidget>())
        {
            if (!w.enabled)
            {
                return false;
            }
        }
        float a = 1f;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            foreach (var r in t.GetComponents<UIRect>())
            {
                if (r is UIPanel && !r.enabled)
                {
                    return false;
                }
                a *= r.alpha;
            }
        }
        return a > VisibleAlpha;
    }

    /// <summary>
    /// Not disabled: its collider, when it has one, enabled, and its UIButton, when it has one,
    /// enabled.
    /// </summary>
    static bool CanHit(GameObject go)
    {
        var cols = go.GetComponents<Collider>();
        if (cols.Length > 0 && !cols.Any(c => c.enabled))
        {
            return false;
        }
        var buttons = go.GetComponents<UIButton>();
        return buttons.Length == 0 || buttons.Any(b => b.isEnabled);
    }

    /// <summary>
    /// The windows: the active children of the UI roots (looking through children that hold no
    /// script, such as a camera or an anchor), each with its visible labels and buttons.
    /// </summary>
    static void Report(StringBuilder sb)
    {
        sb.AppendLine("windows:");
        int count = 0;
        foreach (var root in Roots())
        {
            if (!root.gameObject.activeInHierarchy)
            {
                continue;
            }
            foreach (var w in Windows(root))
            {
                count++;
                DescribeWindow(w, sb);
            }
        }
        if (count == 0)
        {
            sb.AppendLine("  (none)");
        }
    }

    static IEnumerable<Transform> Windows(Transform parent)
    {
        var list = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform c = parent.GetChild(i);
            if (!c.gameObject.activeSelf)
            {
                continue;
            }
            bool scripted = c.GetComponents<MonoBehaviour>().Any(m => !(m is UICamera) && !(m is UIRoot));
            if (scripted)
            {
                list.Add(c);
            }
            else
            {
                list.AddRange(Windows(c));
            }
        }
        return list;
    }

    static void DescribeWindow(Transform w, StringBuilder sb)
    {
        string name = w.name.Replace("(Clone)", "").Trim();
        var all = new List<Transform>();
        Collect(w, all);
        var widgets = all.Where(t => t.GetComponent<UIWidget>() != null).ToList();
        bool shown = widgets.Count > 0 ? widgets.Any(t => IsVisible(t.gameObject)) : IsVisible(w.gameObject);
        sb.AppendLine("  " + name + (shown ? "" : " (invisible)"));
        var labels = new List<string>();
        var buttons = new List<string>();
        foreach (var t in all)
        {
            GameObject go = t.gameObject;
            if (!IsVisible(go))
            {
                continue;
            }
            foreach (var l in go.GetComponents<UILabel>())
            {
                string text = Markup.Replace(l.text, "").Replace("\r", "").Replace("\n", "\\n").Trim();
                if (text.Length > MaxLabelLength)
                {
                    text = text.Substring(0, MaxLabelLength) + "...";
                }
                if (text.Length > 0)
                {
                    labels.Add(text);
                }
            }
            var toggle = go.GetComponent<UIToggle>();
            var input = go.GetComponent<UIInput>();
            if (toggle != null)
            {
                buttons.Add(go.name + (toggle.value ? " [on]" : " [off]"));
            }
            else if (input != null)
            {
                buttons.Add(go.name + "=\"" + input.value + "\"");
            }
            else if (go.GetComponent<UIButton>() != null || go.GetComponent<UIButtonMessage>() != null)
            {
                buttons.Add(go.name + (CanHit(go) ? "" : " (disabled)"));
            }
        }
        for (int i = 0; i < labels.Count && i < MaxLabelsPerWindow; i++)
        {
            sb.AppendLine("    \"" + labels[i] + "\"");
        }
        if (labels.Count > MaxLabelsPerWindow)
        {
            sb.AppendLine("    (" + (labels.Count - MaxLabelsPerWindow) + " more labels)");
        }
        if (buttons.Count > 0)
        {
            sb.AppendLine("    buttons: " + string.Join(", ", buttons));
        }
    }
}
