/*
 * Runs HTTP GET or POST requests as Unity coroutines and reports the outcome through a
 * UnityNetAsyncResult that the caller reads after yielding on Request. Request copies the fields
 * and builds a UnityWebRequest through NewRequest: POST sends a form body and GET an escaped query
 * string. It sends the request, then calls onRequestSuccess with the body or, once the attempts
 * run out, onRequestFailed. GetTimestamp and GetMD5 supply the Unix-seconds string and lowercase
 * hex digest that callers use to sign their fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace Common
{
    public class UnityNetRequest
    {
        public enum HttpMethod
        {
            GET,
            POST
        }
        private const string TAG = "UnityNetRequest";

        /// <summary>
        /// With a value of 1 the loop runs once and the retry wait is never reached. A larger value
        /// would wait 0.1 s, 0.2 s and so on between attempts.
        /// </summary>
        const int tryCount = 1; //尝试1次

        public static IEnumerator Request(HttpMethod method, string url, Dictionary<string, string> fields, Dictionary<string, string> headers, UnityNetAsyncResult res)
        {
            UnityWebRequest req = null;
            var paras = MakeRequestParas(fields);

            for (int i = 0; i < tryCount; ++i)
            {
                req = NewRequest(method, url, paras, headers);

                // Requests whose msgType is head_rot or head_wrist_rot are not logged. Any other
                // request with fields is logged, and requests with null fields never are.
                if (fields != null &&
                    (!fields.ContainsKey("msgType") ||
                    fields["msgType"] != "head_rot" && fields["msgType"] != "head_wrist_rot"))
                {
                    Debug.Log(String.Format("Http Request: {0}, try count: {1}", Uri.UnescapeDataString(req.url), i));
                }

                // The using block disposes each request before the next attempt creates a new one,
                // whether it succeeded or failed.
                using (req)
                {
                    yield return req.SendWebRequest();
                    // Network failures and HTTP error codes (status 400 and above) both count as
                    // failure, so an error response body never reaches onRequestSuccess.
                    if (!req.isNetworkError && !req.isHttpError)
                    {
                        res.onRequestSuccess(req.downloadHandler.text);
                        yield break;
                    }
                }

                if (i < tryCount - 1)
                {
                    // For example, with tryCount 3 the waits are 0.1 s after the first failure and
                    // 0.2 s after the second; none follows the last attempt.
                    yield return new WaitForSeconds(0.1f * (i + 1));
                }
            }

            res.onRequestFailed();
        }

        private static Dictionary<string, string> MakeRequestParas(Dictionary<string, string> fields)
        {
            // Always returns a new dictionary, so NewRequest never receives null and later edits
            // to the caller's dictionary do not reach the request.
            var paras = fields == null ? new Dictionary<string, string>() : new Dictionary<string, string>(fields);

            return paras;
        }

        private static UnityWebRequest NewRequest(HttpMethod method, string url, Dictionary<string, string> fields, Dictionary<string, string> headers)
        {
            UnityWebRequest req;

            if (method == HttpMethod.POST)
            {
                req = UnityWebRequest.Post(url, fields);
            }
            else
            {
                // The '?' is appended even when there are no fields, leaving a bare '?' at the end
                // of the URL.
                var finalUrl = url + "?" + SerializeSimpleForm(fields);
                req = UnityWebRequest.Get(finalUrl);
            }

            // UnityWebRequest.timeout is in seconds, so each attempt gets 10 s.
            req.timeout = 10;

            if (headers != null)
            {
                foreach (var pair in headers)
                {
                    // Headers with a null value are skipped rather than sent empty.
                    if (pair.Value != null)
                    {
                        req.SetRequestHeader(pair.Key, pair.Value);
                    }
                }
            }
            
            return req;
        }

        private static string SerializeSimpleForm(Dictionary<string, string> formFields)
        {
            var formData = string.Empty;
            foreach (var pair in formFields)
            {
                if (formData.Length > 0)
                    formData += "&";

                // For example, {a: "x y", b: "1&2"} becomes a=x%20y&b=1%262, joined in the
                // dictionary's enumeration order.
                formData = formData + Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value);
            }
            return formData;
        }

        //获取时间戳
        public static string GetTimestamp()
        {
            // Whole seconds since the Unix epoch in UTC, truncated by the cast: 90.9 s after the
            // epoch gives "90".
            return ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
        }

        //MD5加密
        public static string GetMD5(string encypStr)
        {
            string retStr;
            MD5CryptoServiceProvider m5 = new MD5CryptoServiceProvider();
            byte[] inputBye;
            byte[] outputBye;
            inputBye = Encoding.UTF8.GetBytes(encypStr);
            outputBye = m5.ComputeHash(inputBye);
            retStr = BitConverter.ToString(outputBye);
            // BitConverter gives uppercase byte pairs joined by dashes, such as "9E-10-7D".
            // Removing the dashes and lowering the case yields a 32-character lowercase hex
            // string.
            retStr = retStr.Replace("-", string.Empty).ToLower();
            return retStr;
        }
    }

    /// <summary>
    /// Shared between Request and its caller. Request sets exactly one outcome through the two
    /// methods below, and the caller reads isDone and isNetworkError after the coroutine has
    /// finished.
    /// </summary>
    public class UnityNetAsyncResult
    {
        public string text
        {
            get;
            private set;
        }

        public bool isDone
        {
            get;
            private set;
        }

        public bool isNetworkError
        {
            get;
            private set;
        }

        public void onRequestSuccess(string result)
        {
            text = result;
            isDone = true;
            isNetworkError = false;
        }

        public void onRequestFailed()
        {
            // text is cleared so that a failed result never carries a stale body.
            text = string.Empty;
            isDone = true;
            isNetworkError = true;
        }
    }
}
