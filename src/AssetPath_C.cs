/*
 * Holds shared asset-folder names, Unity layer indices and save-data keys, plus helpers that turn
 * a short bundle name into download URLs, local file URLs and file paths. Every helper just
 * concatenates its parts, so a short name such as '/ui/main' yields a path ending in
 * '/AssetBundles/ui/main.assetbundle'.
 */
using UnityEngine;

public class AssetPath_C
{
	/// <summary>
	/// 默认路径
	/// </summary>
	public const string Prefix = "Assets/";
	public const string DefaultPath = "";
	public const string UIPath = "UI/";
	public const string TexturePath = "Texture/";
	public const string AudioPath = "Audio/";
	public const string InteractPath = "Interact/";
	public const string EffectPath = "Effect/";
	public const string PlayerPath = "Player/";
	/// <summary>
	/// www
	/// </summary>
	public const string urlRoot = "http://assets.example/resdown/Assetbundles";

	/// <summary>
	/// 获取需要下载的asset的路径
	/// </summary>
	/// <returns>The W w wassetpath.</returns>
	/// <param name="shortUrl">Short URL.</param>
	public static string GetWWWAssetPath(string shortUrl, string ext = "assetbundle")
	{
		// No separator is added between urlRoot and shortUrl, and only a dot before the extension.
		// For example, shortUrl '/ui/main' with the default ext gives urlRoot +
		// '/ui/main.assetbundle'.
		return string.Format("{0}{1}.{2}", urlRoot, shortUrl, ext);
	}

	public static string GetCachedAssetUrl(string shortUrl)
    {
        // Same location as GetCachedAssetPath, but as a file URL with a scheme for URL-based
        // loaders. GetCachedAssetPath gives the plain path for file IO.
        return string.Format("file:///" + Application.persistentDataPath + "/AssetBundles{0}.assetbundle", shortUrl);
    }

    public static string GetTempAssetUrl(string shortUrl)
    {
        // Same layout under temporaryCachePath instead of persistentDataPath. GetTempAssetPath is
        // its plain-path twin.
        return string.Format("file:///" + Application.temporaryCachePath + "/AssetBundles{0}.assetbundle", shortUrl);
    }

    public static string GetCachedAssetFolder(string shortFolder)
    {
        return string.Format(Application.persistentDataPath + "/AssetBundles{0}", shortFolder);
    }

    public static string GetCachedAssetPath(string shortUrl)
    {
        return string.Format(Application.persistentDataPath + "/AssetBundles{0}.assetbundle", shortUrl);
    }
	public static string GetTempAssetPath(string shortUrl)
    {
        return string.Format(Application.temporaryCachePath + "/AssetBundles{0}.assetbundle", shortUrl);
    }

	public static string GetTempAssetFolder()
    {
        return string.Format(Application.temporaryCachePath + "/AssetBundles");
    }

    public static string GetStreamingAssetUrl(string shortUrl)
    {         
		// Builds a jar URL into the archive at Application.dataPath, the form Unity uses to reach
		// StreamingAssets on Android.
		return "jar:file://" + Application.dataPath + "!/assets/AssetBundles" + shortUrl + ".assetbundle";
    }
}


public class GlobalDefine_C
{
    //命名空间(该字段请不要改变,和服务器要保持一致)
    public static string NameSpace = "renbezo.common.";

    //
    // AssetBundle (Editor)
    //
    public static string EditorAssetPath = string.Empty;
}
/// <summary>
/// 全局事件
/// </summary>
public class GlobalEventKey_C
{
    /// <summary>
    /// 加载交互物体成功
    /// </summary>
	public const string LoadInteractObjects_Ok = "LoadInteractObjects_Ok";

    /// <summary>
    /// 加载交互物体
    /// </summary>
    public const string LoadInteractObjects = "LoadInteractObjects";
}

#region 全局定义
/// <summary>
/// 游戏中使用的层枚举定义
/// </summary>
public class LayerDefine_C
{
    /// <summary>
    /// Values 0, 1, 2, 4 and 5 are Unity's built-in layer indices. 8 and 9 are user layers and must
    /// match the project's layer settings.
    /// </summary>
    public const int Default = 0;
    public const int TransparentFX = 1;
    public const int IgnoreRaycast = 2;
    public const int Water = 4;
    public const int UI = 5;
    //--- 场景具有交互属效果的物品层
    public const int ScenceInteract = 8;
    //---主角
    public const int LocalPlayer = 9;
}
#endregion

/// <summary>
/// Keys into SaveDataHelper's cache. AudioAssetManager.Play reads MusicOff and SoundOff with
/// GetBool to decide whether to mute by pitch 0.
/// </summary>
public class SaveDataKeys_C
{
    /// <summary>
    ///质量
    /// </summary>
    public const string QualityLevel = "QualityLevel";
    /// <summary>
    /// 声音开关
    /// </summary>
    public const string SoundState = "SoundState";
    /// <summary>
    /// 背景音乐开关
    /// </summary>
    public const string MusicOff = "MusicOff";
    /// <summary>
    /// 声效开关
    /// </summary>
    public const string SoundOff = "SoundOff";
}
