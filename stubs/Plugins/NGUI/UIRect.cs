// Stand-in of NGUI: UIRect, the base of widgets and panels (alpha, final alpha, anchor).
using UnityEngine;

/// <summary>
/// A widget or a panel: something with an alpha that multiplies with the alphas of the widgets
/// and panels above it.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
    /// <summary>
    /// What SetAnchor attached this rectangle to (no layout is computed: nothing is drawn).
    /// </summary>
    [SerializeField] protected Transform mAnchorTarget;

    public abstract float alpha { get; set; }

    /// <summary>
    /// The alpha times the final alpha of the nearest widget or panel above.
    /// </summary>
    public float finalAlpha
    {
        get
        {
            UIRect p = ParentRect;
            return p == null ? alpha : p.finalAlpha * alpha;
        }
    }

    internal UIRect ParentRect
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                var r = t.GetComponent<UIRect>();
                if (r != null)
                {
                    return r;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Anchors the four sides to the object (stretches over it, in NGUI).
    /// </summary>
    public void SetAnchor(GameObject go)
    {
        mAnchorTarget = go == null ? null : go.transform;
    }
}
