using System;


namespace AppCheck
{
    /// <summary>
    /// 包名格式
    /// </summary>
    [Serializable]
    public class PackageModel
    {
        /// <summary>
        /// These names must match the JSON keys. Expected lists full package names; a match in
        /// undesirable gives UnExpected.
        /// </summary>
        public string[] expected;
        public string[] undesirable;

        /// <summary>
        /// 当前手机中安装4399游戏时，展示文字
        /// </summary>
        public string malwaremsg;

        /// <summary>
        /// 当前手机中未安装游戏时，展示文字
        /// </summary>
        public string notinstallmsg;
        /// <summary>
        /// 游戏下载地址
        /// </summary>
        public string gameurl;
    }
}
