/// <summary>
/// 苹果OSX平台的SDK类
/// </summary>
public class SDK_OSX : ISDK
{
    
}
