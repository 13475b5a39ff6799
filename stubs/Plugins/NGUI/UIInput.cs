// Stand-in of NGUI: UIInput, a text field.
using System;
using UnityEngine;

/// <summary>
/// A text field: value is its text (null is stored as ""); its label shows the value, or the
/// label's own first text while the value is empty.
/// </summary>
public class UIInput : MonoBehaviour
{
    public UILabel label;
    [SerializeField] protected string mValue = "";

    [NonSerialized] string mDefaultText;
    [NonSerialized] bool mStarted;

    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value ?? "";
            if (mStarted)
            {
                UpdateLabel();
            }
        }
    }

    void Start()
    {
        mStarted = true;
        if (label != null)
        {
            mDefaultText = label.text;
        }
        UpdateLabel();
    }

    void UpdateLabel()
    {
        if (label != null)
        {
            label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
        }
    }
}
