// Stand-in of NGUI: UIButton, a button whose click runs its onClick delegates.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On a click while enabled, runs onClick. Disabled through isEnabled, it cannot be tapped.
/// </summary>
public class UIButton : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed }

    public List<EventDelegate> onClick = new List<EventDelegate>();

    [NonSerialized] State mState = State.Normal;

    /// <summary>
    /// Enabled and, when the object has a collider, the collider enabled. Setting it switches the
    /// collider, or the component itself when there is no collider.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled)
            {
                return false;
            }
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled == value)
            {
                return;
            }
            Collider col = GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = value;
                if (value && !enabled)
                {
                    enabled = true;
                }
            }
            else
            {
                enabled = value;
            }
            mState = State.Normal;
        }
    }

    void OnHover(bool isOver)
    {
        if (isEnabled)
        {
            mState = isOver ? State.Hover : State.Normal;
        }
    }

    void OnPress(bool isPressed)
    {
        if (isEnabled)
        {
            mState = isPressed ? State.Pressed : State.Normal;
        }
    }

    void OnClick()
    {
        if (isEnabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}
