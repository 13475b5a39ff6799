/// <summary>
/// 全局事件
/// </summary>
public class GlobalEvent : SingleEvent<string>
{
    /// <summary>
    /// Single instance, built by the static constructor and shared by every string-keyed subscriber
    /// and notifier.
    /// </summary>
    private static GlobalEvent _Instance;
    static GlobalEvent() { _Instance = new GlobalEvent(); }
    public static GlobalEvent Instance { get { return _Instance; } }
}
