// Stand-in for the Unity engine's web requests (UnityEngine.Networking), written for this project's
// scripts: http(s) goes through the framework's HttpClient on a background task, file:// URLs are read
// from disk; the operation is done when that task ends.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);

        public void Dispose() { }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D tex;

        // Made from the downloaded bytes on first use.
        public Texture2D texture
        {
            get
            {
                if (tex == null && data != null)
                {
                    tex = new Texture2D(8, 8);
                    tex.LoadImage(data);
                }
                return tex;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;

        public override bool isDone
        {
            get
            {
                if (!base.isDone && task != null && task.IsCompleted)
                {
                    Finish();
                }
                return base.isDone;
            }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        UnityWebRequestAsyncOperation op;

        public UnityWebRequest(string url) { this.url = url; }

        public string url { get; set; }
        public int timeout { get; set; }   // seconds, 0 = none
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public bool isDone => op != null && op.isDone;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandler() };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns the same operation in this stub. Unity throws an
            // InvalidOperationException when a request that was already sent is sent again.
            if (op == null)
            {
                op = new UnityWebRequestAsyncOperation();
                op.task = Task.Run(Run);
            }
            return op;
        }

        async Task Run()
        {
            try
            {
                byte[] body;
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    // file:///C:/x and file:////tmp/x both name a local path.
                    string path = "/" + Uri.UnescapeDataString(url.Substring(5)).TrimStart('/');
                    if (path.Length > 2 && path[2] == ':')
                    {
                        path = path.Substring(1);
                    }
                    body = File.ReadAllBytes(path);
                    responseCode = 200;
                }
                else
                {
                    using var cts = new CancellationTokenSource();
                    if (timeout > 0)
                    {
                        cts.CancelAfter(TimeSpan.FromSeconds(timeout));
                    }
                    using HttpResponseMessage res = await client.GetAsync(url, cts.Token);
                    body = await res.Content.ReadAsByteArrayAsync(cts.Token);
                    responseCode = (long)res.StatusCode;
                    if (responseCode >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + responseCode + " " + res.ReasonPhrase;
                    }
                }
                if (downloadHandler != null)
                {
                    downloadHandler.data = body;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is OperationCanceledException ? "Request timeout" : e.Message;
            }
        }

        /// <summary>
        /// This stub disposes only the handler, and a request still running carries on. Unity's
        /// Dispose also releases the request itself.
        /// </summary>
        public void Dispose() { downloadHandler?.Dispose(); }
    }
}
