/// <summary>
/// 编辑器下的平台SDK类
/// </summary>
public class SDK_Editor : ISDK
{
    /// <summary>
    /// Reports ready at once, where the base ISDK returns false.
    /// </summary>
    public override bool IsSdkReady
    {
        get
        {
            return true;
        }
    }
}
