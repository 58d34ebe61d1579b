// Stand-in for the Unity engine: WWW, a download. It does real HTTP through HttpClient (the login centre's
// stand-in on this machine) and reads file:// addresses from disk, on a task; a coroutine yielding it waits
// until isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();

        readonly string m_Url;
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null, HttpMethod.Get) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers, HttpMethod.Post) { }

        WWW(string url, byte[] postData, Dictionary<string, string> headers, HttpMethod method)
        {
            m_Url = url;
            Task.Run(() => Download(postData, headers, postData == null ? HttpMethod.Get : method));
        }

        async Task Download(byte[] postData, Dictionary<string, string> headers, HttpMethod method)
        {
            try
            {
                if (m_Url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    string path = new Uri(m_Url).LocalPath;
                    if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
                    else m_Error = "Couldn't open file " + path;
                    return;
                }
                using (HttpRequestMessage request = new HttpRequestMessage(method, m_Url))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    if (headers != null)
                        foreach (KeyValuePair<string, string> h in headers)
                        {
                            if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                            {
                                request.Content.Headers.Remove(h.Key);
                                request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                            else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    using (HttpResponseMessage response = await s_Client.SendAsync(request, m_Cancel.Token))
                    {
                        m_Bytes = await response.Content.ReadAsByteArrayAsync();
                        Dictionary<string, string> rh = new Dictionary<string, string>();
                        foreach (var h in response.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                        foreach (var h in response.Content.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                        m_ResponseHeaders = rh;
                        if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = e is OperationCanceledException ? "Aborted" : e.Message;
            }
            finally
            {
                m_Done = true;
            }
        }

        public bool isDone { get { return m_Done; } }

        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : ""; } }

        public override bool keepWaiting { get { return !m_Done; } }

        public void Dispose() { m_Cancel.Cancel(); }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e) { return HttpUtility.UrlEncode(s, e); }
    }
}
