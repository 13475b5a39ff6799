// Stand-in of NGUI: UIRect, the base of widgets and panels (alpha, anchor).
using UnityEngine;

/// <summary>
/// A widget or a panel: something with an alpha.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
    /// <summary>
    /// What SetAnchor attached this rectangle to (no layout is computed: nothing is drawn).
    /// </summary>
    [SerializeField] protected Transform mAnchorTarget;

    public abstract float alpha { get; set; }

    /// <summary>
    /// Anchors the four sides to the object (stretches over it, in NGUI).
    /// </summary>
    public void SetAnchor(GameObject go)
    {
        mAnchorTarget = go == null ? null : go.transform;
    }
}
