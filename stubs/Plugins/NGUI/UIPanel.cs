// Stand-in of NGUI: UIPanel, the group of widgets drawn together (alpha and depth).
using UnityEngine;

/// <summary>
/// Its alpha (0 to 1) multiplies the alpha of every widget below it; a higher depth draws on top.
/// A disabled panel draws nothing.
/// </summary>
public class UIPanel : UIRect
{
    [SerializeField] protected float mAlpha = 1f;
    [SerializeField] protected int mDepth;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }
}
