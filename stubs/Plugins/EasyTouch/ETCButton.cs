// Stand-in of the Easy Touch plug-in (Hedgehog Team): the on-screen button ETCButton, driven by the
// `button <name> <seconds>` input command.
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An on-screen button: onDown once on press, onPressed every frame while held, onUp once on
/// release. It takes input only while it is active and enabled, activated and visible.
/// </summary>
public class ETCButton : MonoBehaviour
{
    [SerializeField]
    bool _activated = true;

    [SerializeField]
    bool _visible = true;

    /// <summary>
    /// Once when the button is pressed. Not serialized: each instance keeps its own listeners.
    /// </summary>
    [NonSerialized]
    public UnityEvent onDown = new UnityEvent();

    /// <summary>
    /// Every frame while the button is held, from the frame of the press.
    /// </summary>
    [NonSerialized]
    public UnityEvent onPressed = new UnityEvent();

    /// <summary>
    /// Once when the pressed button is released.
    /// </summary>
    [NonSerialized]
    public UnityEvent onUp = new UnityEvent();

    bool held;
    bool pressed;

    /// <summary>
    /// Whether the button is shown; a hidden button ignores input.
    /// </summary>
    public bool visible
    {
        get { return _visible; }
        set { _visible = value; }
    }

    bool TakesInput
    {
        get { return isActiveAndEnabled && _activated && _visible; }
    }

    void Update()
    {
        if (held && TakesInput)
        {
            if (!pressed)
            {
                pressed = true;
                onDown.Invoke();
            }
            onPressed.Invoke();
        }
        else if (pressed)
        {
            pressed = false;
            onUp.Invoke();
        }
    }

    /// <summary>
    /// A button that goes inactive while it is pressed is released.
    /// </summary>
    void OnDisable()
    {
        held = false;
        if (pressed)
        {
            pressed = false;
            onUp.Invoke();
        }
    }

    [RuntimeInitializeOnLoadMethod]
    static void RegisterCommand()
    {
        Engine.RegisterCommand("button", HoldCommand);
        Engine.RegisterScreenReporter(sb =>
        {
            var shown = new System.Collections.Generic.List<string>();
            foreach (var j in FindObjectsOfType<ETCJoystick>())
            {
                shown.Add(j.name);
            }
            foreach (var b in FindObjectsOfType<ETCButton>())
            {
                if (b.TakesInput)
                {
                    shown.Add(b.name);
                }
            }
            if (shown.Count > 0)
            {
                sb.AppendLine("touch controls: " + string.Join(", ", shown));
            }
        });
    }

    /// <summary>
    /// button &lt;name&gt; &lt;seconds&gt;: holds the active button of that GameObject name for
    /// that many seconds of frames (one frame for 0), then releases it and runs one more frame.
    /// The seconds are the last argument; the words before them are the name. A last argument
    /// "down" presses it and keeps it held while later commands run; "up" releases it, with one
    /// frame.
    /// </summary>
    static void HoldCommand(string[] args)
    {
        if (args.Length < 2)
        {
            Debug.LogError("usage: button <name> <seconds>");
            return;
        }
        string name = string.Join(" ", args, 0, args.Length - 1);
        string last = args[args.Length - 1];
        ETCButton button = null;
        foreach (var b in FindObjectsOfType<ETCButton>())
        {
            if (b.gameObject.name == name && (b.TakesInput || last == "up"))
            {
                button = b;
                break;
            }
        }
        if (button == null)
        {
            Debug.LogError("button: no active button " + name);
            return;
        }
        if (last == "down" || last == "up")
        {
            button.held = last == "down";
            if (!button.held)
            {
                Engine.Step();
            }
            return;
        }
        int frames = Mathf.Max(1, Mathf.CeilToInt(Engine.ParseFloat(args[args.Length - 1]) / Engine.FrameTime - 0.001f));
        button.held = true;
        for (int i = 0; i < frames && !Engine.Quitting; i++)
        {
            Engine.Step();
        }
        button.held = false;
        if (!Engine.Quitting)
        {
            Engine.Step();
        }
    }
}
