// Stand-in of the Unity engine: UnityWebRequest and WWW over HttpClient (which honours
// http_proxy/https_proxy), file:// URLs, and the APK URL form jar:file://<dataPath>!/assets/...
// read from Assets/StreamingAssets/; AssetBundle is absent from this player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class Http
    {
        static HttpClient client;

        static HttpClient Client
        {
            get
            {
                if (client == null)
                {
                    client = new HttpClient(new HttpClientHandler { Proxy = HttpClient.DefaultProxy, UseProxy = true, AllowAutoRedirect = true });
                    client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
                }
                return client;
            }
        }

        /// <summary>
        /// A local file named by a file:// or APK URL, or null for a web URL.
        /// </summary>
        public static string LocalFile(string url)
        {
            string apk = "jar:file://" + Application.dataPath + "!/assets";
            if (url.StartsWith(apk))
            {
                return Application.StreamingAssetsFolder + Uri.UnescapeDataString(url.Substring(apk.Length));
            }
            if (url.StartsWith("file://"))
            {
                return Uri.UnescapeDataString(url.Substring("file://".Length)).Replace("///", "/").Replace("//", "/");
            }
            return null;
        }

        /// <summary>
        /// Sends the request on a worker; the frame loop waits in real time while it is in flight.
        /// </summary>
        public static Task<(long code, byte[] body, string error)> Send(HttpRequestMessage msg, int timeoutSeconds)
        {
            System.Threading.Interlocked.Increment(ref Engine.PendingRequests);
            return Task.Run(async () =>
            {
                try
                {
                    // A timeout of zero or less becomes 60 seconds here, so every WWW request also
                    // ends after a minute. In UnityWebRequest, a timeout of zero or less means no
                    // timeout.
                    using (var cts = new System.Threading.CancellationTokenSource(timeoutSeconds > 0 ? TimeSpan.FromSeconds(timeoutSeconds) : TimeSpan.FromSeconds(60)))
                    {
                        var res = await Client.SendAsync(msg, cts.Token);
                        var body = await res.Content.ReadAsByteArrayAsync();
                        return ((long)res.StatusCode, body, res.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)res.StatusCode + " " + res.ReasonPhrase);
                    }
                }
                catch (TaskCanceledException)
                {
                    return (0L, new byte[0], "Request timeout");
                }
                catch (Exception e)
                {
                    return (0L, new byte[0], "Cannot connect to destination host: " + e.GetBaseException().Message);
                }
                finally
                {
                    System.Threading.Interlocked.Decrement(ref Engine.PendingRequests);
                }
            });
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<(long code, byte[] body, string error)> task;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        bool m_Done;

        public WWW(string url)
        {
            this.url = url;
            string file = Http.LocalFile(url);
            if (file != null)
            {
                if (File.Exists(file))
                {
                    m_Bytes = File.ReadAllBytes(file);
                }
                else
                {
                    m_Error = "Couldn't open file " + file;
                }
                m_Done = true;
                return;
            }
            task = Http.Send(new HttpRequestMessage(HttpMethod.Get, url), 0);
        }

        public string url { get; private set; }
        public ThreadPriority threadPriority { get; set; }

        void Check()
        {
            if (!m_Done && task != null && task.IsCompleted)
            {
                var r = task.Result;
                m_Bytes = r.body;
                m_Error = r.error;
                m_Done = true;
            }
        }

        public bool isDone
        {
            get
            {
                Check();
                return m_Done;
            }
        }

        public float progress
        {
            // This gives only 0 or 1, whereas Unity reports values in between while the body
            // arrives.
            get { return isDone ? 1f : 0f; }
        }

        public string error
        {
            get
            {
                Check();
                return m_Error;
            }
        }

        public byte[] bytes
        {
            get
            {
                Check();
                return m_Bytes;
            }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
        }

        public Texture2D texture
        {
            // The body is never decoded: each read gives a fresh blank 2 by 2 texture, whereas
            // Unity builds the texture from the downloaded image data.
            get { return new Texture2D(2, 2); }
        }

        /// <summary>
        /// No asset bundles are built for this player.
        /// </summary>
        public AssetBundle assetBundle
        {
            get { return null; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        /// <summary>
        /// This does nothing here, so a request still in flight keeps running, whereas Unity frees
        /// the object's resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AssetBundle : Object
    {
        public Object mainAsset
        {
            get { return null; }
        }

        public bool Contains(string name)
        {
            return false;
        }

        public Object LoadAsset(string name)
        {
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            // The bytes are ignored and the request completes at once with a null bundle, whereas
            // Unity loads the bundle from memory.
            var r = new AssetBundleCreateRequest();
            r.Complete();
            return r;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle
        {
            get { return null; }
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data = new byte[0];

        public string text
        {
            get { return Encoding.UTF8.GetString(m_Data).TrimStart('\uFEFF'); }
        }

        public bool isDone { get; internal set; }

        public void Dispose()
        {
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandlerRaw : IDisposable
    {
        internal readonly byte[] m_Data;

        public UploadHandlerRaw(byte[] data)
        {
            m_Data = data;
        }

        public string contentType { get; set; }

        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;

        public override bool isDone
        {
            get
            {
                request.Check();
                return request.isDone;
            }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Task<(long code, byte[] body, string error)> task;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            downloadHandler = new DownloadHandlerBuffer();
        }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandlerRaw uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET);
        }

        /// <summary>
        /// A form post: application/x-www-form-urlencoded.
        /// </summary>
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            string body = string.Join("&", formFields.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
            var r = new UnityWebRequest(uri, kHttpVerbPOST);
            r.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body)) { contentType = "application/x-www-form-urlencoded" };
            return r;
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { request = this };
            string file = Http.LocalFile(url);
            if (file != null)
            {
                if (File.Exists(file))
                {
                    downloadHandler.m_Data = File.ReadAllBytes(file);
                    responseCode = 200;
                }
                else
                {
                    isHttpError = true;
                    error = "Cannot open " + file;
                }
                isDone = true;
                return op;
            }
            var msg = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null)
            {
                msg.Content = new ByteArrayContent(uploadHandler.m_Data);
                msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType ?? "application/octet-stream");
            }
            foreach (var h in headers)
            {
                if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                {
                    msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            task = Http.Send(msg, timeout);
            return op;
        }

        internal void Check()
        {
            if (isDone || task == null || !task.IsCompleted)
            {
                return;
            }
            var r = task.Result;
            responseCode = r.code;
            downloadHandler.m_Data = r.body;
            error = r.error;
            isNetworkError = r.code == 0;
            isHttpError = r.code >= 400;
            downloadHandler.isDone = true;
            isDone = true;
        }

        public void Dispose()
        {
        }
    }
}
