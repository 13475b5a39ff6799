/*
 * Declares four check outcomes: success, not installed, unexpected and web error.
 */
namespace AppCheck
{
    /// <summary>
    /// 安装包检测状态
    /// </summary>
    public enum Status
    {
        Success,
        NotInstallError,
        UnExpected,
        WebError,
    }
}
