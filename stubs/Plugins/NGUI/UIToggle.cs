// Stand-in of NGUI: UIToggle, a check box or, with a group, one of exclusive options.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A click flips value; toggles of the same non-zero group are exclusive (turning one on turns
/// the others off, and a click on the one that is on does nothing unless optionCanBeNone).
/// onChange runs on every change once the toggle has started, and at its Start.
/// </summary>
public class UIToggle : MonoBehaviour
{
    /// <summary>
    /// The toggle whose onChange is running.
    /// </summary>
    public static UIToggle current;

    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [NonSerialized] bool mIsActive = true;
    [NonSerialized] bool mStarted;

    /// <summary>
    /// Before Start this is startsActive; set then, it becomes the state the toggle starts with.
    /// </summary>
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted)
            {
                startsActive = value;
            }
            else if (group == 0 || value || optionCanBeNone)
            {
                Set(value, true);
            }
        }
    }

    void Start()
    {
        if (mStarted)
        {
            return;
        }
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive, true);
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }

    /// <summary>
    /// Sets the state; on a change, turns the rest of the group off and (with notify) runs onChange.
    /// </summary>
    public void Set(bool state, bool notify)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            return;
        }
        if (mIsActive == state)
        {
            return;
        }
        if (group != 0 && state)
        {
            foreach (var other in UnityEngine.Object.FindObjectsOfType<UIToggle>())
            {
                if (other != this && other.group == group && other.enabled)
                {
                    other.Set(false, notify);
                }
            }
        }
        mIsActive = state;
        if (notify && current == null)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = null;
            }
        }
    }
}
