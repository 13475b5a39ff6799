// Stand-in of the Easy Touch plug-in (Hedgehog Team): the on-screen joystick ETCJoystick, driven by
// the `joystick <x> <y> <seconds>` input command.
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The on-screen joystick. While it is held off-centre, onMove fires every frame with the stick
/// vector (x, y each in -1..1); on release onMoveEnd fires once. It takes input only while it is
/// active and enabled, activated and visible.
/// </summary>
public class ETCJoystick : MonoBehaviour
{
    [SerializeField]
    bool _activated = true;

    [SerializeField]
    bool _visible = true;

    /// <summary>
    /// Every frame while the stick is off-centre, with the stick vector. Not serialized: each
    /// instance keeps its own listeners.
    /// </summary>
    [NonSerialized]
    public UnityEvent<Vector2> onMove = new UnityEvent<Vector2>();

    /// <summary>
    /// Once when the moved stick is released.
    /// </summary>
    [NonSerialized]
    public UnityEvent onMoveEnd = new UnityEvent();

    bool held;
    Vector2 heldAxis;
    bool moving;

    bool TakesInput
    {
        get { return isActiveAndEnabled && _activated && _visible; }
    }

    void Update()
    {
        if (held && TakesInput && heldAxis != Vector2.zero)
        {
            moving = true;
            onMove.Invoke(heldAxis);
        }
        else if (moving)
        {
            moving = false;
            onMoveEnd.Invoke();
        }
    }

    /// <summary>
    /// A joystick that goes inactive while it is moved is released.
    /// </summary>
    void OnDisable()
    {
        held = false;
        if (moving)
        {
            moving = false;
            onMoveEnd.Invoke();
        }
    }

    [RuntimeInitializeOnLoadMethod]
    static void RegisterCommand()
    {
        Engine.RegisterCommand("joystick", HoldCommand);
    }

    /// <summary>
    /// joystick &lt;x&gt; &lt;y&gt; &lt;seconds&gt;: holds the first active joystick at (x, y) for
    /// that many seconds of frames, then releases it and runs one more frame. A last argument
    /// "down" keeps it held while later commands run; `joystick up` releases it, with one frame.
    /// </summary>
    static void HoldCommand(string[] args)
    {
        if (args.Length == 1 && args[0] == "up")
        {
            foreach (var j in FindObjectsOfType<ETCJoystick>())
            {
                j.held = false;
            }
            Engine.Step();
            return;
        }
        if (args.Length < 3)
        {
            Debug.LogError("usage: joystick <x> <y> <seconds>");
            return;
        }
        ETCJoystick stick = null;
        foreach (var j in FindObjectsOfType<ETCJoystick>())
        {
            if (j.TakesInput)
            {
                stick = j;
                break;
            }
        }
        if (stick == null)
        {
            Debug.LogError("joystick: no active joystick");
            return;
        }
        var axis = new Vector2(Mathf.Clamp(Engine.ParseFloat(args[0]), -1f, 1f), Mathf.Clamp(Engine.ParseFloat(args[1]), -1f, 1f));
        stick.held = true;
        stick.heldAxis = axis;
        if (args[2] == "down")
        {
            return;
        }
        int frames = Mathf.Max(1, Mathf.CeilToInt(Engine.ParseFloat(args[2]) / Engine.FrameTime - 0.001f));
        for (int i = 0; i < frames && !Engine.Quitting; i++)
        {
            Engine.Step();
        }
        stick.held = false;
        if (!Engine.Quitting)
        {
            Engine.Step();
        }
    }
}
