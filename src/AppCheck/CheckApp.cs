/*
 * Checks whether any Android package from a remotely supplied list is installed, and returns a
 * status with a message and a download link. checkIsInstall gets the package manager from Unity's
 * current activity. It then fetches a PackageModel for the game id through HttpGet and probes the
 * expected names. It probes the undesirable names only when none of the expected names was found.
 * HttpGet builds the query URL, makes a blocking GET with a five-second timeout and parses the
 * JSON with JsonUtility. It rethrows any failure as a WebException, which checkIsInstall turns
 * into Status.WebError.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;

namespace AppCheck
{
    /// <summary>
    /// 4399安装包检测结果
    /// </summary>
    [Serializable]
    public class CheckApkInstallResult
    {
        /// <summary>
        /// 安装包检测状态
        /// </summary>
        public Status status;
        /// <summary>
        /// 检测后返回的信息
        /// </summary>
        public string msg = string.Empty;
        /// <summary>
        /// 下载链接
        /// </summary>
        public string link = string.Empty;
    }

    /// <summary>
    /// 4399安装包检测
    /// </summary>
    public class CheckApkInstall
    {
        /// <summary>
        /// 检测安装包
        /// </summary>
        /// <param name="gameID">游戏id</param>
        /// <returns>检测结果</returns>
        public static CheckApkInstallResult checkIsInstall(string gameID)
        {
            //实例化一个检测结果对象，默认的检测结果为未安装
            CheckApkInstallResult result = new CheckApkInstallResult();
            // NotInstallError is both the default and the marker the later steps test. If the
            // package manager or the model is null, it stays in place with msg and link left
            // empty.
            result.status = Status.NotInstallError;
            try
            {
                //调用底层基础服务
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                //获取当前activity
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                //调用系统服务中的getPackageManager接口
                AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager");
                if (packageManager != null)
                {
                    //请求服务器，获取定义好的数据
                    PackageModel model = HttpGet("https://huodong3.3839.com", "/qudao/cyrerio/", gameID);
                    // A null model skips every probe and the final not-installed block, so the
                    // result keeps NotInstallError with empty msg and link.
                    if (model != null)
                    {
                        //先检测完整的包名列表
                        string[] pkg_properly = model.expected;
                        if (pkg_properly != null)
                        {
                            for (int i = 0; i < pkg_properly.Length; i++)
                            {
                                // getPackageInfo throws when the package is absent, so each probe
                                // has its own catch. A missing name moves on to the next entry
                                // instead of ending the loop.
                                try
                                {
                                    //从AndroidService服务中，查找特定的包名
                                    AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", pkg_properly[i], 0);
                                    if (packageInfo != null)
                                    {
                                        //修改检测结果
                                        result.status = Status.Success;
                                        // One installed expected package is enough. Leaving the
                                        // status at Success also makes the status test below skip
                                        // the undesirable list.
                                        break;
                                    }
                                }
                                catch (Exception) { }
                            }
                        }
                        //如果完整的包名没有检测到，接着检测子渠道的包名
                        string[] pkg_speciality = model.undesirable;
                        // Undesirable names are probed only if no expected package matched, so a
                        // device holding both kinds reports Success, not UnExpected.
                        if (result.status == Status.NotInstallError && pkg_speciality != null)
                        {
                            for (int i = 0; i < pkg_speciality.Length; i++)
                            {
                                try
                                {
                                    //获取子渠道安装包名称
                                    AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", pkg_speciality[i], 0);
                                    if (packageInfo != null)
                                    {
                                        //修改检测结果
                                        result.status = Status.UnExpected;
                                        // Only this branch copies malwaremsg; link stays empty for
                                        // UnExpected.
                                        result.msg = model.malwaremsg;
                                        break;
                                    }
                                }
                                catch (Exception) { }
                            }
                        }

                        //如果以上两个连接都未加载出来，说明当前手机中没有安装4399的游戏
                        if (result.status == Status.NotInstallError)
                        {
                            // msg and link are filled from the model only in the not-installed
                            // case, so only that result carries a download link.
                            result.msg = model.notinstallmsg;
                            result.link = model.gameurl;
                        }

                    }
                }
            }
            catch (WebException)
            {
                // HttpGet rewraps every failure, including a JSON parse error, as WebException, so
                // WebError covers any problem reaching or reading the server. Other exceptions
                // fall through to the next catch and return whatever status had been reached.
                result.status = Status.WebError;
            }
            catch (Exception) { }
            return result;
        }

        /// <summary>
        /// Http GET 请求
        /// </summary>
        /// <param name="host">host</param>
        /// <param name="url">路径</param>
        /// <param name="data">参数</param>
        /// <returns></returns>
        public static PackageModel HttpGet(string host, string url, string data)
        {
            PackageModel model = null;
            try
            {
                //拼接请求时的url
                url = host + url + "api.php" + (data == string.Empty ? string.Empty : "?gid=") + data;
                HttpWebRequest req = null;
                //判断请求是否为https请求
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // ServerCertificateValidationCallback is a static, process-wide
                    // ServicePointManager setting. Assigning it here makes CheckValidationResult
                    // apply to every later HTTPS request made through ServicePointManager.
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    req = WebRequest.Create(url) as HttpWebRequest;
                    //设置请求协议
                    req.ProtocolVersion = HttpVersion.Version10;
                }
                else
                {
                    req = WebRequest.Create(url) as HttpWebRequest;
                }
                //设置请求超时时间
                req.Timeout = 5000;
                req.AllowAutoRedirect = true;
                //设置请求头
                req.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.2; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                req.Accept = "*/*";
                req.Method = "GET";
                req.ContentType = "text/html;charset=UTF-8";
                //访问url返回的结果对象
                HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                Stream stream = res.GetResponseStream();
                StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
                //将返回的json字符串反序列化为一个对象模型
                string json = reader.ReadToEnd();
                // JsonUtility fills PackageModel's public fields by matching JSON keys. Keys the
                // class lacks are ignored, and missing ones stay at their defaults.
                model = JsonUtility.FromJson<PackageModel>(json);
                reader.Close();
                stream.Close();
                res.Close();
            }
            catch (Exception)
            {
                // The caught exception is dropped, so callers only ever see a bare WebException
                // with no inner cause.
                throw new WebException();
            }
            return model;
        }


        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts the server certificate only when the chain and name checks reported no
            // SslPolicyErrors at all.
            return sslPolicyErrors == SslPolicyErrors.None;
        }


    }
}
