// Stands in for Unity's UnityWebRequest and its upload and download handlers: real HTTP through HttpClient, file:// reads (jar:file://...!/assets/ reads StreamingAssets), finished off the main thread and polled by coroutines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler : IDisposable
    {
        internal long received, contentLength;
        public bool isDone { get; internal set; }
        public byte[] data => GetData();
        public string text => GetText();
        protected virtual byte[] GetData() => null;
        protected virtual string GetText() { var d = GetData(); return d == null ? null : Encoding.UTF8.GetString(d); }
        protected virtual bool ReceiveData(byte[] data, int dataLength) => true;
        protected virtual void CompleteContent() { }
        protected virtual void ReceiveContentLength(int contentLength) { }
        protected virtual float GetProgress() => contentLength > 0 ? (float)received / contentLength : 0f;
        public virtual void Dispose() { }
        internal virtual byte[] Buffer => new byte[65536];
        internal bool Receive(byte[] d, int n) { received += n; return ReceiveData(d, n); }
        internal void Complete() { CompleteContent(); isDone = true; }
        internal void Length(long n) { contentLength = n; ReceiveContentLength((int)Math.Min(n, int.MaxValue)); }
        internal float Progress => GetProgress();
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
        readonly MemoryStream stream = new MemoryStream();
        protected override byte[] GetData() { lock (stream) return stream.ToArray(); }
        protected override bool ReceiveData(byte[] data, int dataLength) { lock (stream) stream.Write(data, 0, dataLength); return true; }
    }

    public class DownloadHandlerScript : DownloadHandler
    {
        readonly byte[] buffer;
        public DownloadHandlerScript() { }
        public DownloadHandlerScript(byte[] preallocatedBuffer) { buffer = preallocatedBuffer; }
        internal override byte[] Buffer => buffer ?? base.Buffer;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone => webRequest.isDone;
        public override float progress => webRequest.downloadProgress;
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation operation;
        volatile bool done;

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public int timeout { get; set; }
        public bool chunkedTransfer { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; }
        public bool isDone => done;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        public float downloadProgress => done ? 1f : downloadHandler != null ? downloadHandler.Progress : 0f;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, "PUT", new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData));
        public static UnityWebRequest Post(string uri, string postData) => Post(uri, Encoding.UTF8.GetBytes(WWWForm.Escape(postData)), "application/x-www-form-urlencoded");
        public static UnityWebRequest Post(string uri, WWWForm formData) => Post(uri, formData.data, "application/x-www-form-urlencoded");
        static UnityWebRequest Post(string uri, byte[] body, string type) =>
            new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(body.Length > 0 ? body : null) { contentType = type });

        public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }
        public string GetResponseHeader(string name) { lock (responseHeaders) return responseHeaders.TryGetValue(name, out var v) ? v : null; }
        public Dictionary<string, string> GetResponseHeaders() { lock (responseHeaders) return responseHeaders.Count == 0 ? null : new Dictionary<string, string>(responseHeaders); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be retried or reused");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            Task.Run(Run);
            return operation;
        }
        public AsyncOperation Send() => SendWebRequest();

        public void Abort()
        {
            if (done) return;
            try { cancel.Cancel(); } catch (ObjectDisposedException) { }
        }

        public void Dispose()
        {
            Abort();
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }

        async Task Run()
        {
            try
            {
                int apk = url.IndexOf("!/assets/", StringComparison.Ordinal);
                if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase) && apk > 0) await ReadFile(Path.Combine(Application.streamingAssetsPath, Uri.UnescapeDataString(url.Substring(apk + 9))));
                else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) await ReadFile(Uri.UnescapeDataString(url.Substring(7).Split('?')[0]));
                else await Fetch();
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = cancel.IsCancellationRequested ? (timeout > 0 ? "Request timeout" : "Request aborted") : e.Message;
            }
            finally
            {
                if (downloadHandler != null && !downloadHandler.isDone) downloadHandler.isDone = true;
                done = true;
            }
        }

        async Task ReadFile(string path)
        {
            if (!File.Exists(path)) { error = "Cannot connect to destination host"; result = Result.ConnectionError; return; }
            responseCode = 200;
            using (var s = File.OpenRead(path)) if (await Pump(s, s.Length)) result = Result.Success;
        }

        async Task Fetch()
        {
            var req = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler?.data != null)
            {
                req.Content = new ByteArrayContent(uploadHandler.data);
                req.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType ?? "application/octet-stream");
            }
            foreach (var h in requestHeaders)
            {
                if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) { req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            using (var resp = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
            {
                lock (responseHeaders)
                {
                    foreach (var h in resp.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                    foreach (var h in resp.Content.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                }
                responseCode = (long)resp.StatusCode;
                using (var s = await resp.Content.ReadAsStreamAsync(cancel.Token)) if (!await Pump(s, resp.Content.Headers.ContentLength ?? 0)) return;
                if (responseCode >= 400) { result = Result.ProtocolError; error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase; }
                else result = Result.Success;
            }
        }

        async Task<bool> Pump(Stream s, long length)
        {
            var h = downloadHandler;
            if (h == null) return true;
            if (length > 0) h.Length(length);
            var buf = h.Buffer;
            int n;
            while ((n = await s.ReadAsync(buf, 0, buf.Length, cancel.Token)) > 0)
                if (!h.Receive(buf, n)) { result = Result.DataProcessingError; error = "Data Processing Error, see Download Handler error"; return false; }
            h.Complete();
            return true;
        }
    }
}
