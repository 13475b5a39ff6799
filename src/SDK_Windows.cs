/// <summary>
/// Windows下的平台SDK类
/// </summary>
public class SDK_Windows : ISDK
{
}
