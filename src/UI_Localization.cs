/*
 * UI text localization: a static table of id-to-text pairs read from a per-language XML pack, and
 * a component that translates the NGUI labels under its GameObject. Load picks a language and
 * fills the table. ReLoad swaps in another pack and re-translates every live component; each
 * component joins a shared list on Awake and leaves it on destroy. Labels whose text starts with #
 * are treated as ids, and each label's id is remembered so that later refreshes translate from it,
 * not from text that is already translated.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

public class UI_Localization : MonoBehaviour
{
    private static Dictionary<string, string> textDict = new Dictionary<string, string>();
    private static List<UI_Localization> caches = new List<UI_Localization>();
    private static string currentLanguage;
    /// <summary>
    /// 加载对应语言包
    /// </summary>
    public static void Load()
    {
        // #语言环境配置
        string useLanguage = null;

        //根据操作系统默认语言配置设置UI
        if(string.IsNullOrEmpty(useLanguage))
        {
            Debug.Log("SystemLanguage:"+Application.systemLanguage);
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    useLanguage = "Chs";
                    break;
                case SystemLanguage.ChineseTraditional:
                    useLanguage = "Cht";
                    break;
                case SystemLanguage.English:
                    useLanguage = "En";
                    break;
                case SystemLanguage.Japanese:
                    useLanguage = "Jp";
                    break;
                default:
                    useLanguage = "En";
                    break;
            }
            useLanguage = "Chs";
        }
        // For example, Chs reads /Localization/Chs/UI.xml through AssetLoader.
        string textPath = string.Format("/Localization/{0}/UI.xml", useLanguage);
        string text = MBSingleton<AssetLoader>.Instance.LoadStreamText(textPath);
        if (string.IsNullOrEmpty(text))
        {
            // A missing file leaves the dictionary as it was: empty at first, so every lookup
            // returns its id.
            Debug.LogWarning("Localization file load failed:" + text+",Path:"+textPath);
            return;
        }
        // Cleared first so a second Load (a new manager) adds the pack without duplicate keys.
        textDict.Clear();
        currentLanguage = useLanguage;
        // Parse throws on malformed XML. The table is then left cleared and currentLanguage
        // already changed.
        XElement element = XElement.Parse(text);
        // Only the root's direct text children are read: each id attribute becomes a key and the
        // element's text its value. An element without id makes Attribute return null, and the
        // read throws.
        foreach (XElement e in element.Elements("text"))
        {
            // Add throws on an id repeated within the pack.
            textDict.Add(e.Attribute("id").Value, e.Value);
        }
    }

    public static string GetLocalText(string id)
    {
        // A missing id comes back as given, so an untranslated label keeps showing its #id.
        if (textDict.ContainsKey(id))
        {
            return textDict[id];
        }
        return id;
    }
    #region fields
    public static string CurrentLanguage
    {
        get
        {
            string useLanguage =currentLanguage;
            // Before any pack has loaded, the switch lands on the default.
            switch (useLanguage)
            {
                case "Chs":
                    useLanguage = "简体中文";
                    break;
                case "Cht":
                    useLanguage = "繁体中文";
                    break;
                case "En":
                    useLanguage = "English";
                    break;
                case "Jp":
                    useLanguage = "日本語";
                    break;
                default:
                    useLanguage = "English";
                    break;
            }
            return useLanguage;
        }
        set
        {
            string useLanguage = string.Empty;
            // Unknown display names fall back to En.
            switch (value)
            {
                case "简体中文":
                    useLanguage = "Chs";
                    break;
                case "繁体中文":
                    useLanguage = "Cht";
                    break;
                case "English":
                    useLanguage = "En";
                    break;
                case "日本語":
                    useLanguage = "Jp";
                    break;
                default:
                    useLanguage = "En";
                    break;
            }
            ReLoad(useLanguage);
        }
    }
    #endregion
    #region window
    /// <summary>
    /// 重新加载对应语言包
    /// </summary>
    /// <param name="useLanguage"></param>
    public static void ReLoad(string useLanguage)
    {
        string text = MBSingleton<AssetLoader>.Instance.LoadStreamText(string.Format("/Localization/{0}/UI.xml", useLanguage));
        // As in Load, a missing or empty file keeps the pack in use.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        // Cleared only now so the new pack can be added without duplicate keys.
        textDict.Clear();
        currentLanguage = useLanguage;
        XElement element = XElement.Parse(text);
        foreach (XElement e in element.Elements("text"))
        {
            textDict.Add(e.Attribute("id").Value, e.Value);
        }

        // Unlike Load, this re-translates every live component.
        caches.ForEach(x=>x.RefreshLanguage());
    }
    #endregion

    /// <summary>
    /// Keyed by label instance id, holding each label's original # text.
    /// </summary>
    Dictionary<int, string> originalValues = new Dictionary<int, string>();
    /// <summary>
    /// 刷新语言
    /// </summary>
    private void RefreshLanguage()
    {
        // Passing true includes inactive labels, so hidden children are translated too.
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>(true);
        foreach (UILabel v in labels)
        {
            string text = v.text;

            int id = v.GetInstanceID();
            // A remembered id wins over the current text. For example, a label first set to #OK
            // shows its translation; on the next refresh its text is that translation, but #OK is
            // taken from here and looked up again.
            if (originalValues.ContainsKey(id))
            {
                text = originalValues[id];
            }
            if (text.StartsWith("#"))
            {
                if (!originalValues.ContainsKey(id))
                {
                    originalValues[id] = text;
                }
                // The key keeps its leading #, so pack ids are written with it.
                v.text = GetLocalText(text);
            }
        }
    }
    void Awake()
    {
        // Joining caches is what lets ReLoad reach this component.
        caches.Add(this);
        RefreshLanguage();
    }

    private void OnDestroy()
    {
        caches.Remove(this);
    }
}
