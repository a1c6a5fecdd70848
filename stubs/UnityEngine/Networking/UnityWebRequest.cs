// Stand-in for Unity's engine (see README): UnityWebRequest, an HTTP request sent with System.Net.Http and finished on a later frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        internal static readonly HttpClient Http = new HttpClient();

        private readonly string m_Url;
        private readonly string m_Method;
        private readonly byte[] m_Body;
        private readonly List<KeyValuePair<string, string>> m_RequestHeaders = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private UnityWebRequestAsyncOperation m_Operation;
        private bool m_IsDone;
        private bool m_IsNetworkError;
        private string m_Error;
        private long m_ResponseCode;

        private UnityWebRequest(string url, string method, byte[] body)
        {
            m_Url = url;
            m_Method = method;
            m_Body = body;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET", null) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, "PUT", bodyData) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get { return m_IsDone; } }
        public bool isNetworkError { get { return m_IsNetworkError; } }
        public bool isHttpError { get { return m_IsDone && !m_IsNetworkError && m_ResponseCode >= 400; } }
        public string error { get { return m_Error; } }

        public void SetRequestHeader(string name, string value)
        {
            m_RequestHeaders.Add(new KeyValuePair<string, string>(name, value));
        }

        public string GetResponseHeader(string name)
        {
            return m_ResponseHeaders.TryGetValue(name, out var v) ? v : null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent.");
            m_Operation = new UnityWebRequestAsyncOperation();
            var task = Send();
            Engine.Track(task, () =>
            {
                var r = task.Result;
                m_ResponseCode = r.code;
                m_IsNetworkError = r.networkError != null;
                m_Error = r.networkError ?? (r.code >= 400 ? "HTTP/1.1 " + r.code + " " + r.reason : null);
                foreach (var h in r.headers) m_ResponseHeaders[h.Key] = h.Value;
                downloadHandler?.Receive(r.data);
                m_IsDone = true;
                m_Operation.m_IsDone = true;
            });
            return m_Operation;
        }

        private async Task<(long code, string reason, string networkError, byte[] data, Dictionary<string, string> headers)> Send()
        {
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                var msg = new HttpRequestMessage(new HttpMethod(m_Method), m_Url);
                if (m_Body != null) msg.Content = new ByteArrayContent(m_Body);
                foreach (var h in m_RequestHeaders)
                {
                    if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                    {
                        msg.Content.Headers.Remove(h.Key);
                        msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                using (var resp = await Http.SendAsync(msg).ConfigureAwait(false))
                {
                    var data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    foreach (var h in resp.Headers) headers[h.Key] = string.Join(", ", h.Value);
                    foreach (var h in resp.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
                    return ((long)resp.StatusCode, resp.ReasonPhrase, null, data, headers);
                }
            }
            catch (Exception e)
            {
                return (0, null, e.GetBaseException().Message, null, headers);
            }
        }

        /// <summary>
        /// Dispose does nothing in this stub and leaves a request in flight running, while Unity's
        /// Dispose aborts the request and frees its resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
