/// <summary>
/// Holds Unity tag names as constants, so every tag check uses the same spelling.
/// </summary>
public class TagDefine
{
    public const string None = "Untagged";
    public const string HidePlayer = "HidePlayer";//可以隐藏玩家的区域
}
