// Stands in for Unity's WWW and WWWForm: a yieldable download over UnityWebRequest (real HTTP and file:// reads).
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> fields = new List<string>();
        internal static string Escape(string s) => WebUtility.UrlEncode(s);
        public void AddField(string fieldName, string value) { fields.Add(Escape(fieldName) + "=" + Escape(value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;
        AssetBundle bundle;
        Texture2D tex;
        internal string cacheKey;

        public WWW(string url) { request = UnityWebRequest.Get(url); request.SendWebRequest(); }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            request = new UnityWebRequest(url, postData == null ? "GET" : "POST", new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" });
            if (headers != null) foreach (var h in headers) request.SetRequestHeader(h.Key, h.Value);
            request.SendWebRequest();
        }

        /// <summary>
        /// This always downloads. The key only marks the URL as cached after a download without
        /// error, whereas Unity would serve an already cached bundle.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url) { cacheKey = url + "#" + version };
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) => new WWW(url) { cacheKey = url + "#" + hash };
        public static string EscapeURL(string s) => WWWForm.Escape(s);

        public override bool keepWaiting => !isDone;
        public bool isDone
        {
            get
            {
                if (!request.isDone) return false;
                if (cacheKey != null && error == null) Caching.cached.Add(cacheKey);
                return true;
            }
        }
        public float progress => request.downloadProgress;
        public string url => request.url;
        public string error
        {
            get
            {
                if (!request.isDone) return null;
                return request.isHttpError ? request.error.Substring("HTTP/1.1 ".Length) : request.error;
            }
        }
        public byte[] bytes => request.isDone ? request.downloadHandler.data ?? new byte[0] : new byte[0];
        public string text => request.isDone ? request.downloadHandler.text ?? "" : "";
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                var d = new Dictionary<string, string>();
                var h = request.GetResponseHeaders();
                if (h != null) foreach (var kv in h) d[kv.Key.ToUpperInvariant()] = kv.Value;
                if (request.responseCode > 0) d["STATUS"] = "HTTP/1.1 " + request.responseCode;
                return d;
            }
        }
        public AssetBundle assetBundle => bundle ?? (bundle = isDone && error == null ? AssetBundle.LoadFromMemory(bytes) : null);
        public Texture2D texture => tex ?? (tex = Texture2D.FromBytes(bytes, ""));
        public void Dispose() { request.Dispose(); }
    }
}
