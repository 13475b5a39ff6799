/*
 * Builds the form fields for a set of game-service calls (version check, activation-code check and
 * use, install check) and sends each as a coroutine on this singleton through UnityNetRequest.
 * StartHttp waits for the request and deserializes the body with Newtonsoft.Json into the caller's
 * CyreRioInfo subtype. It then calls the callback with that object, or with null when the request
 * failed or the body was not JSON. The nested classes mirror the JSON replies. VersionInfo.Result
 * also compares the server's version string with Application.version, segment by segment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;

public class HttpCommunication : MBSingleton<HttpCommunication>
{
    public const string Url_ActiveCode = "http://huodong.4399.com/hykb/admincdkey/codesapi.php";
    public const string Url_GetAppVersion = "http://huodong3.3839.com/hykb/gave/api/ApiGameActionV2.php";
    public const string Url_CheckIsInstall = "http://huodong3.3839.com/qudao/cyrerio/api.php";

    public const string gameId = "120819";
    public const string gid = "120819";

    /// <summary>
    /// Base type that every request method's T must derive from, so StartHttp can deserialize any
    /// reply that carries a code field.
    /// </summary>
    public class CyreRioInfo
    {
        public const string code_ok = "100";

        public string code;
    }

    /// <summary>
    /// 获取游戏是否有更新
    /// </summary>
    /// <param name="callBack"></param>
    public void GetAppVersion<T>(Action<T> callBack) where T : CyreRioInfo
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        fields.Add("gameid", gameId);
        fields.Add("ac", "readgameversion");
        // Read once, so the signed timestamp is the one sent.
        var ts = UnityNetRequest.GetTimestamp();
        fields.Add("ts", ts);
        // The token is the MD5 of '#', the game id, '&', the secret, the timestamp and '|'.
        fields.Add("token", UnityNetRequest.GetMD5(string.Format("#{0}&{1}{2}|", gameId, "YOUR_TOKEN_SECRET", ts)));
        StartCoroutine(StartHttp(UnityNetRequest.HttpMethod.POST, Url_GetAppVersion, fields, callBack));
    }

    public class VersionInfo : CyreRioInfo
    {
        /// <summary>
        /// These are strings because they are compared with Result.force_update, which the reply
        /// model holds as text.
        /// </summary>
        public const string UpdateFlag_Close = "-1";
        public const string UpdateFlag_Force = "1";
        public const string UpdateFlag_Weak = "2";

        public Result result;

        public class Result
        {
            /// <summary>
            /// 有新版本
            /// </summary>
            public string msg;
            /// <summary>
            /// 升级地址
            /// </summary>
            public string download_url;
            /// <summary>
            /// 提示语句
            /// </summary>
            public string tiptxt;
            /// <summary>
            /// 1强制 2非强制
            /// </summary>
            public string force_update;
            /// <summary>
            /// 版本号
            /// </summary>
            public string last_client_version;

            public bool NeedUpdate
            {
                get
                {
                    try
                    {
                        // Without a server version there is nothing to compare against, so no
                        // update is reported.
                        if (string.IsNullOrEmpty(last_client_version))
                        {
                            return false;
                        }

                        var server = last_client_version.Split('.');
                        var local = Application.version.Split('.');
                        // A missing segment counts as 0, so "1.1" is above "1.0.5" and "1.0.0.0" equals "1.0.0".
                        for (var i = 0; i < Math.Max(server.Length, local.Length); ++i)
                        {
                            // int.Parse throws on a non-numeric segment such as "2b", and the
                            // catch below then reports no update.
                            var serverPart = i < server.Length ? int.Parse(server[i]) : 0;
                            var localPart = i < local.Length ? int.Parse(local[i]) : 0;
                            // The first unequal segment decides. For example, server "1.2.0"
                            // against local "1.10" has equal first segments, then 2 < 10, so the
                            // answer is false.
                            if (serverPart > localPart)
                            {
                                return true;
                            }
                            else if (serverPart < localPart)
                            {
                                return false;
                            }
                        }

                        // Every segment is equal, so the versions match and no update is needed.
                        return false;
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError(e);
                        return false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 查询用户是否有激活权限
    /// </summary>
    /// <param name="callBack"></param>
    public void CheckActiveCode<T>(Action<T> callBack) where T : CyreRioInfo
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        fields.Add("ac", "checkopen");
        fields.Add("ts", UnityNetRequest.GetTimestamp());
        fields.Add("gid", gid);
        fields.Add("secure", "YOUR_SECURE_KEY");
        // The token here is the MD5 of '#kb4', a timestamp, '|', the game id and '$'.
        fields.Add("token", UnityNetRequest.GetMD5(string.Format("#kb4{0}|{1}$", UnityNetRequest.GetTimestamp(), gameId)));
        StartCoroutine(StartHttp(UnityNetRequest.HttpMethod.POST, Url_ActiveCode, fields, callBack));
    }

    /// <summary>
    /// 激活码使用
    /// </summary>
    public void UseActiveCode<T>(string key, Action<T> callBack) where T : CyreRioInfo
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        fields.Add("ac", "checkkey");
        fields.Add("ts", UnityNetRequest.GetTimestamp());
        fields.Add("key", key);
        fields.Add("gid", gid);
        fields.Add("secure", "YOUR_SECURE_KEY");
        // The device's unique identifier is sent with the key as the device field and is also
        // written to the log.
        fields.Add("device", SystemInfo.deviceUniqueIdentifier);
        Debug.Log("device:" + fields["device"]);
        // This token signs the key rather than the game id: the MD5 of '#kb2', a timestamp, '|',
        // the key and '$'.
        fields.Add("token", UnityNetRequest.GetMD5(string.Format("#kb2{0}|{1}$", UnityNetRequest.GetTimestamp(), key)));
        StartCoroutine(StartHttp(UnityNetRequest.HttpMethod.POST, Url_ActiveCode, fields, callBack));
    }

    public class ActiveInfo : CyreRioInfo
    {
        public string msg;
    }

    /// <summary>
    /// 检测用户是否已经安装游戏
    /// </summary>
    /// <param name="callBack"></param>
    public void CheckIsInstall<T>(Action<T> callBack) where T : CyreRioInfo
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        fields.Add("gid", gameId);
        // This call is a GET, so UnityNetRequest turns the gid field into the query string instead
        // of a form body.
        StartCoroutine(StartHttp(UnityNetRequest.HttpMethod.GET, Url_CheckIsInstall, fields, callBack));
    }

    /// <summary>
    /// Newtonsoft.Json fills these lists from JSON arrays; a key missing from the reply leaves its
    /// list null.
    /// </summary>
    public class InstallInfo : CyreRioInfo
    {
        //完整包名列表
        public List<string> expected;
        //渠道子包名列表
        public List<string> undesirable;
        //游戏未安装时展示的提示语
        public string notinstallmsg;
        //子渠道安装时展示的文字
        public string malwaremsg;
        public string gameurl;

        public class Expected
        {

        }
    }

    public IEnumerator StartHttp<T>(UnityNetRequest.HttpMethod method, string url, Dictionary<string, string> fields, Action<T> callBack) where T : CyreRioInfo
    {
        var asyn = new UnityNetAsyncResult();
        // Yielding on the nested coroutine waits until Request has set asyn, so isDone is already
        // true when the branches below run.
        yield return StartCoroutine(UnityNetRequest.Request(method, url, fields, null, asyn));

        if (asyn.isDone && !asyn.isNetworkError)
        {
            Debug.Log(typeof(T).Name + " " + asyn.text);
            T data = null;
            try
            {
                // Newtonsoft.Json maps JSON keys to the public fields of T, and a body of "null"
                // gives null without throwing.
                data = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(asyn.text);
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                // A body that is no JSON (an error page) answers null, as a failed request does.
                Debug.LogError(e);
            }
            // data is null here after a parse failure, just as in the else branch, so every
            // callback must check for null.
            callBack(data);
        }
        else
        {
            Debug.Log(typeof(T).Name + " isNetworkError");
            callBack(null);
        }
    }

}
