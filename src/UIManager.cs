/*
 * Keeps the NGUI views by type name and loads, shows, hides and unloads them. A view enters the
 * table only through its own Awake: ShowUI loads a missing prefab under UIRoot, the new view's
 * UIBase.Awake calls AddUI, and ShowUI then reads it back by name. CloseUI hides a view and can
 * unload it. UnLoadUI destroys the GameObject and drops the entry, while RemoveUI with destoryUI
 * destroys only the component. Event carries view and quality notices sent by other classes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MBSingleton<UIManager>
{
    public GameObject UIRoot;

    private Dictionary<string, UIBase> _ViewList = new Dictionary<string, UIBase>();
    private Dictionary<string, string> _UIResMap = new Dictionary<string, string>();
    public static SingleEvent<int> Event = new SingleEvent<int>();

    /// <summary>
    /// Ids on Event sent by the credits: UI_BGM is the menu's normal background, UI_EndBGM the
    /// level's gloom.
    /// </summary>
    public enum EUIType
    {
        UI_BGM = UIEvent.Event.UseNomalBackground,
        UI_EndBGM = GameEvent.Event.UseGloomBackground,
    }
    // Use this for initialization
    public override void Awake()
    {
        base.Awake();
        if (UIRoot == null)
            UIRoot = GameObject.Find("UIRootAnchor");


        // Fills the shared localization table that UI_Localization components translate from.
        UI_Localization.Load();
    }


    #region 状态相关

    private bool IsShowing(string name)
    {
        UIBase view = GetUI(name);
        if (view == null)
        {
            return false;
        }
        return view.IsShowing;
    }

    public bool IsShowing<T>() where T : UIBase
    {
        return IsShowing(typeof(T).Name);
    }
    #endregion


    #region  UI缓存管理

    public UIBase GetUI(string name)
    {
        if (_ViewList == null || string.IsNullOrEmpty(name) || !_ViewList.ContainsKey(name))
        {
            return null;
        }
        return _ViewList[name];
    }

    public bool AddUI(UIBase ui)
    {
        if (_ViewList == null || ui == null)
        {
            return false;
        }
        return AddUI(ui.GetType().Name, ui);
    }

    /// <summary>
    /// A second view under the same name is refused with false, and the first one stays in place.
    /// </summary>
    public bool AddUI(string name, UIBase ui)
    {
        if (_ViewList == null || ui == null || string.IsNullOrEmpty(name) || _ViewList.ContainsKey(name))
        {
            return false;
        }
        _ViewList.Add(name, ui);
        return true;
    }

    public void RemoveUI(string name, bool destoryUI = false)
    {
        if (_ViewList == null || string.IsNullOrEmpty(name) || !_ViewList.ContainsKey(name))
        {
            return;
        }

        if (destoryUI)
        {
            UIBase ui = _ViewList[name];
            // Destroy on the UIBase removes only that component; its GameObject stays.
            Destroy(ui);
        }
        _ViewList.Remove(name);
    }

    public void RemoveUI(UIBase ui, bool destoryUI = false)
    {
        if (_ViewList == null || ui == null)
        {
            return;
        }
        // ToString gives the namespace-qualified name. For the views shown, which have no
        // namespace, it matches the Name key used by AddUI.
        RemoveUI(ui.GetType().ToString(), destoryUI);
    }
    private void DestoryUI(string name)
    {
        UIBase ui = GetUI(name);
        if (ui != null)
        {
            Destroy(ui);
        }
    }


    #endregion


    #region 显示隐藏卸载管理
    private UIBase ShowUI(string name, object param = null)
    {
        if (_ViewList == null || string.IsNullOrEmpty(name))
        {
            return null;
        }
        if (!_ViewList.ContainsKey(name))
        {
            // The loaded view registers itself in Awake. The lookup below works only if the prefab
            // holds a UIBase whose type name equals name; otherwise the indexer throws
            // KeyNotFoundException.
            LoadUI(name);
            Debug.Log(string.Format("UI resource {0} is loaded.", name));
        }
        UIBase ui = _ViewList[name];
        ui.Show(param);
        return ui;
    }

    public UIBase ShowUI<T>(object param = null) where T : UIBase
    {
        return ShowUI(typeof(T).Name, param);
    }

    private bool CloseUI(string name, bool unload = false)
    {

        if (_ViewList == null || string.IsNullOrEmpty(name) || !_ViewList.ContainsKey(name))
        {
            return false;
        }

        _ViewList[name].Hide();

        if (unload)
            UnLoadUI(name);
        return true;
    }

    public bool CloseUI<T>(bool unload = false) where T : UIBase
    {
        return CloseUI(typeof(T).Name, unload);
    }

    public void CloseAllUI(bool unload, params string[] excepts)
    {
        // Keys are copied first because CloseUI and UnLoadUI remove entries while the loop runs.
        // For example, with views A, B and C, excepts B and unload true: A, which is showing, is
        // hidden and unloaded; C, which is hidden, is unloaded; B stays.
        List<string> names = new List<string>(_ViewList.Keys);
        List<string> exceptNames = new List<string>(excepts);
        for (int i = 0; i < names.Count; ++i)
        {
            if (exceptNames.Contains(names[i]))
            {
                continue;
            }
            if (IsShowing(names[i]))
            {
                CloseUI(names[i], unload);
            }else if (unload)
            {
                UnLoadUI(names[i]);
            }
        }
    }

    //加载ui prefab
    public void LoadUI(string path)
    {
        if (string.IsNullOrEmpty(path) || UIRoot == null)
        {
            return;
        }

        // A mapped name is swapped for its asset path; otherwise the name itself is used as the
        // path under UI/.
        if (_UIResMap.ContainsKey(path))
        {
            path = _UIResMap[path];
        }
        GameObject ui = MBSingleton<AssetLoader>.Instance.LoadAsset<GameObject>(path, "UI/");

        NGUITools.AddChild(UIRoot.gameObject, ui);
    }

    public void UnLoadUI(string name)
    {
        // The name must be registered, or the indexer throws KeyNotFoundException.
        Destroy(_ViewList[name].gameObject);
        _ViewList.Remove(name);
    }

    public void UnLoadAllUI()
    {
        List<string> list = new List<string>(_ViewList.Keys);
        for (int i = 0; i < list.Count; ++i)
        {
            Destroy(_ViewList[list[i]].gameObject);
        }
        // Destroy takes effect later in the frame, so each view's OnDestroy calls RemoveUI after
        // the table is cleared and finds nothing to remove.
        _ViewList.Clear();
        Resources.UnloadUnusedAssets();
    }
    #endregion
}
