// Stand-in for the Unity engine (UnityEngine.WWW, UnityEngine.WWWForm): plain headless version for this project.
// Requests are real HTTP, done at once in the constructor (virtual time does not move meanwhile) and, as in the
// engine, reported done from the next frame on; every http(s) address goes to UNITY_URL_BASE (path and query
// kept); file:// reads a local file.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly StringBuilder m_Body = new StringBuilder();

        // Posted as application/x-www-form-urlencoded.
        public void AddField(string fieldName, string value)
        {
            if (m_Body.Length > 0)
            {
                m_Body.Append('&');
            }
            m_Body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        internal byte[] data => Encoding.UTF8.GetBytes(m_Body.ToString());
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly HttpResult m_Result;
        private readonly int m_Frame = Time.frameCount;

        public WWW(string url)
        {
            m_Result = HttpResult.Send(url, null);
        }

        public WWW(string url, WWWForm form)
        {
            m_Result = HttpResult.Send(url, form.data);
        }

        public override bool keepWaiting => !isDone;

        public bool isDone => Time.frameCount > m_Frame;

        public float progress => isDone ? 1f : 0f;

        public float uploadProgress => isDone ? 1f : 0f;

        public string error => m_Result.error;

        public byte[] bytes => m_Result.data ?? new byte[0];

        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose()
        {
        }
    }

    // One request (GET, or a form POST when there is a body), done synchronously, with Unity's error texts.
    internal sealed class HttpResult
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        public byte[] data;
        public string error;

        internal static HttpResult Send(string url, byte[] form)
        {
            var result = new HttpResult();
            try
            {
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    string path = Uri.UnescapeDataString(url.Substring(5));
                    while (path.StartsWith("//"))
                    {
                        path = path.Substring(1);
                    }
                    if (File.Exists(path))
                    {
                        result.data = File.ReadAllBytes(path);
                    }
                    else
                    {
                        result.error = "Couldn't open file " + path;
                    }
                    return result;
                }
                var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, Rewrite(url));
                if (form != null)
                {
                    request.Content = new ByteArrayContent(form);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                using (HttpResponseMessage response = s_Client.Send(request))
                using (var stream = new MemoryStream())
                {
                    response.Content.ReadAsStream().CopyTo(stream);
                    result.data = stream.ToArray();
                    int code = (int)response.StatusCode;
                    if (code < 200 || code > 299)
                    {
                        result.error = code + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                result.error = e is HttpRequestException || e is OperationCanceledException ? "Cannot connect to destination host" : e.Message;
                Debug.LogWarning("HTTP " + url + " failed: " + e.Message);
            }
            return result;
        }

        // Every http(s) request goes to UNITY_URL_BASE; without it only this machine may be asked.
        private static string Rewrite(string url)
        {
            var uri = new Uri(url);
            string target = Environment.GetEnvironmentVariable("UNITY_URL_BASE");
            if (!string.IsNullOrEmpty(target))
            {
                return target.TrimEnd('/') + uri.PathAndQuery;
            }
            if (!uri.IsLoopback)
            {
                throw new InvalidOperationException("UNITY_URL_BASE is not set; refusing to contact " + uri.Host);
            }
            return url;
        }
    }
}
