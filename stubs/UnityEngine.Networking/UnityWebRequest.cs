// Stand-in for UnityEngine.Networking.UnityWebRequest: GET of a local file path or file:// URL, finished on
// the next frame (yield return request.SendWebRequest() waits for it). Other schemes end with a connection error.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes;
        public byte[] data => bytes;
        public string text => bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public const string kHttpVerbGET = "GET";

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }
        /// <summary>
        /// Progress here is only 0 before the request finishes and 1 after it. The engine reports
        /// values in between while a download runs.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes => (ulong)(downloadHandler?.data?.Length ?? 0);
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
        public static UnityWebRequest Get(Uri uri) => Get(uri.ToString());
        /// <summary>
        /// The header is dropped here and never stored or sent, unlike the engine, which adds it to
        /// the request.
        /// </summary>
        public void SetRequestHeader(string name, string value) { }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            PlayerLoop.Schedule(Time.time, () => { Run(); op.Complete(); });
            return op;
        }

        void Run()
        {
            var u = url ?? "";
            string path = null;
            if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                try { path = new Uri(u).LocalPath; } catch { path = Uri.UnescapeDataString(u.Substring(7)); }
            }
            else if (!u.Contains("://")) path = u;
            if (path == null) Finish(Result.ConnectionError, 0, "Cannot connect to destination host (" + u + ")", null);
            else if (!File.Exists(path)) Finish(Result.ConnectionError, 0, "Cannot connect to destination host", null);
            else
            {
                try { Finish(Result.Success, 200, null, File.ReadAllBytes(path)); }
                catch (Exception e) { Finish(Result.DataProcessingError, 0, e.Message, null); }
            }
        }

        void Finish(Result r, long code, string err, byte[] data)
        {
            result = r; responseCode = code; error = err; isDone = true;
            if (downloadHandler != null) { downloadHandler.bytes = data; downloadHandler.isDone = true; }
        }

        public void Abort() { if (!isDone) Finish(Result.ConnectionError, 0, "Request aborted", null); }
        public void Dispose() => downloadHandler?.Dispose();
    }
}
