/// <summary>
/// 苹果IOS平台的SDK类
/// </summary>
public class SDK_IOS : ISDK
{
    /// <summary>
    /// Reports ready, overriding the base ISDK value of false.
    /// </summary>
    public override bool IsSdkReady
    {
        get
        {
            return true;
        }
    }
}
