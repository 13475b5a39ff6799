/*
 * Platform SDK access point: one component picked by the running platform, found in the scene or
 * created on a persistent node the first time Instance is read. Awake forwards to the virtual
 * OnAwake, which loads SdkConfig.json through AssetLoader. Platform subclasses override OnAwake,
 * IsSdkReady and the level-event methods, which do nothing here. AppVersion gives
 * Application.version in dotted form.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;

// SDK接口类
[DefaultExecutionOrder(-100)]
public class ISDK : MonoBehaviour
{
    //ISDK是一个单例类
    private static ISDK m_Instance = null;
    /// <summary>
    /// Casts the shared instance with as, so it returns null when the running platform picked a
    /// subclass other than T.
    /// </summary>
    public T GetSDK<T>() where T : ISDK
    {
        return m_Instance as T;
    }
    public static ISDK Instance
    {
        get
        {
            if (m_Instance == null)
            {
                Type sdkType = typeof(ISDK);
                // Platforms not listed here keep the base ISDK type.
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
                {
                    sdkType = typeof(SDK_Editor);
                }
                else if (Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    sdkType = typeof(SDK_Windows);
                }
                else if (Application.platform == RuntimePlatform.OSXPlayer)
                {
                    sdkType = typeof(SDK_OSX);
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    sdkType = typeof(SDK_IOS);
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    sdkType = typeof(SDK_Android);
                }
                // An SDK component already in the scene is reused before a new one is created;
                // FindObjectOfType only sees active objects.
                m_Instance = FindObjectOfType(sdkType) as ISDK;
                if (m_Instance == null)
                {
                    // AddComponent runs the new component's Awake at once, so OnAwake has finished
                    // before Instance returns.
                    m_Instance = new GameObject("SDK_Node").AddComponent(sdkType) as ISDK;
                    m_Instance.gameObject.AddComponent<DontDestroy>();    
                }
            }
            return m_Instance;
        }
    }
    
    void Awake()
    {
        OnAwake();
    }

    /// <summary>
    /// 判断SDK是否已经准备好，供Unity调用
    /// </summary>
    /// <returns></returns>
    public virtual bool IsSdkReady { get { return false; } }
    
    [Serializable]
    public class SdkConfig
    {
    }

    public virtual void OnAwake()
    {
        // The config class has no fields, so nothing is read from the loaded JSON.
        string configJson = MBSingleton<AssetLoader>.Instance.LoadStreamText("/SdkConfig.json");
        var config = JsonUtility.FromJson<SdkConfig>(configJson);
    }

    /// <summary>
    /// 销毁时调用
    /// </summary>
    public virtual void OnDestroy()
    {

    }

    /// <summary>
    /// 标准化版本号
    /// </summary>
    public string AppVersion
    {
        get
        {
            String version = Application.version;
            //版本号中没有点的，增加点分隔
            if (!version.Contains("."))
                version = string.Join(".", version.ToCharArray().Select(x => x.ToString()).ToArray());

            // For example, a version of "123" is returned as "1.2.3", and one such as "1.0" is
            // returned unchanged.
            return version;
        }
    }

    /// <summary>
    /// These do nothing here; SDK_Android forwards the level events to Umeng.
    /// </summary>
    public virtual void StartLevel(string level) { }
    public virtual void FinishLevel(string level) { }
    public virtual void FailLevel(string level) { }
}
