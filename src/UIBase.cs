/*
 * Base for NGUI views kept by UIManager. Awake registers the view under its type name and hides it
 * through Init. Show stores a parameter and runs OnShow, which activates the view and sends id -1
 * on UIManager.Event; Show can then add a dimming backdrop and a localization component. Hide runs
 * OnHide, which deactivates the view and sends -2.
 */
using UnityEngine;

public class UIBase : MonoBehaviour
{
    public bool IsShowing
    {
        get
        {
            // Unity's == treats a destroyed component as null, so a destroyed view counts as
            // hidden.
            if (this == null)
            {
                return false;
            }
            return NGUITools.GetActive(gameObject);
        }
    }

    public bool useBlackBottom;
    [Range(0f, 1f)]
    public float blackBottomAlpha = 0.5f;
    private UI_BlackBottom uiBottom;

    public bool useLocalization=true;

    protected object _parameterExtend;
    public void Show(object param = null)
    {
        // Stored before OnShow so that overrides can read the parameter there.
        _parameterExtend = param;

        OnShow();

        if (useBlackBottom)
        {
            if (uiBottom == null)
            {
                GameObject loadObj = MBSingleton<AssetLoader>.Instance.LoadAsset<GameObject>("UI_BlackBottom", "UI/");
                uiBottom = NGUITools.AddChild(gameObject, loadObj).GetComponent<UI_BlackBottom>();
            }
            uiBottom.transform.parent = transform;
            uiBottom.backSprite.SetAnchor(gameObject);
            uiBottom.backSprite.alpha = blackBottomAlpha;
            // One below this view's panel depth so the backdrop draws behind it; this GameObject
            // needs a UIPanel.
            uiBottom.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth - 1;
            NGUITools.SetActive(uiBottom.gameObject, true);
        }
        if (useLocalization)
        {
            // Adding the component runs its Awake, which translates child labels whose text starts
            // with #.
            NGUITools.AddMissingComponent<UI_Localization>(gameObject);
        }
    }
    public void Hide()
    {
        OnHide();
    }

    protected virtual void Init()
    {
        NGUITools.SetActive(gameObject, false);
    }

    protected virtual void Dispose()
    {
    }

    protected virtual void OnShow()
    {
        if(this)
            NGUITools.SetActive(gameObject, true);

        UIManager.Event.Notify(-1, this);
    }

    protected virtual void OnHide()
    {
        if (this)
            NGUITools.SetActive(gameObject, false);

        UIManager.Event.Notify(-2, this);
    }

    // Use this for initialization
    void Awake()
    {
        // A view that wakes with no UIManager is neither registered nor hidden through Init.
        if (MBSingleton<UIManager>.Instance)
        {
            MBSingleton<UIManager>.Instance.AddUI(this);
            Init();
        }
    }

    void OnDestroy()
    {
        if (MBSingleton<UIManager>.Instance)
        {
            Dispose();
            MBSingleton<UIManager>.Instance.RemoveUI(this);
        }
    }

    public virtual  void OnClickEventEntry(GameObject clickedObj)
    {
    }
}
