// Stand-in for the Unity engine API: UnityEngine.Networking.UnityWebRequest, real HTTP through HttpClient, finishing on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
        public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }
        public bool isDone { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        internal enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }


        static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

        Dictionary<string, string> m_ResponseHeaders;
        Task m_Task;
        bool m_Done;

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        internal Result result { get; private set; }
        public bool isDone { get { return m_Done; } }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }

        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandler() }; }
        public static UnityWebRequest Get(Uri uri) { return Get(uri.AbsoluteUri); }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, "HEAD"); }

        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace('+', ' ')); }

        public string GetResponseHeader(string name)
        {
            if (m_ResponseHeaders == null) return null;
            return m_ResponseHeaders.TryGetValue(name, out var v) ? v : null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            op.m_IsDone = () => m_Done;
            // Unlike Unity, which throws an InvalidOperationException when a request is sent a
            // second time, this stub returns a new operation tied to the same request and starts
            // nothing new.
            if (m_Task != null) return op;
            m_Task = Run();
            // the outcome is seen by the game at the start of a frame after the reply came in
            Action check = null;
            check = () =>
            {
                if (!m_Task.IsCompleted) return;
                m_Done = true;
                if (downloadHandler != null) downloadHandler.isDone = true;
                Engine.s_FrameStart.Remove(check);
            };
            Engine.s_FrameStart.Add(check);
            return op;
        }

        async Task Run()
        {
            try
            {
                using (var msg = new HttpRequestMessage(new HttpMethod(method), url))
                using (var cts = new CancellationTokenSource())
                {
                    if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
                    using (var resp = await s_Client.SendAsync(msg, cts.Token).ConfigureAwait(false))
                    {
                        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (var h in resp.Headers.Concat(resp.Content.Headers)) headers[h.Key] = string.Join(", ", h.Value);
                        byte[] body = await resp.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
                        m_ResponseHeaders = headers;
                        responseCode = (long)resp.StatusCode;
                        if (downloadHandler != null) downloadHandler.m_Data = body;
                        if (responseCode >= 400)
                        {
                            result = Result.ProtocolError;
                            error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
                        }
                        else result = Result.Success;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                result = Result.ConnectionError;
                error = "Request timeout";
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public void Dispose() { }
    }
}
