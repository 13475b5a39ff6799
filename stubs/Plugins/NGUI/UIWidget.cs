// Stand-in of NGUI: UIWidget and the widgets the game uses (UILabel, UISprite, UITexture).
using UnityEngine;

/// <summary>
/// A drawn element; its alpha is its colour's alpha, kept as set (not clamped), as NGUI does.
/// A disabled widget is not drawn.
/// </summary>
public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }
}

/// <summary>
/// A text label; null text is stored as "".
/// </summary>
public class UILabel : UIWidget
{
    [SerializeField] protected string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}

/// <summary>
/// A sprite of an atlas; fillAmount (0 to 1) is how much of a filled sprite shows.
/// </summary>
public class UISprite : UIWidget
{
    [SerializeField] protected float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

/// <summary>
/// A widget drawing a texture; the game uses only its alpha.
/// </summary>
public class UITexture : UIWidget
{
}
