// Stand-in for the Unity engine (UnityEngine.Networking: UnityWebRequest, DownloadHandler): plain headless version
// for this project. Send() does the GET at once (same rules as WWW: UNITY_URL_BASE for http(s), file:// reads a
// local file; done from the next frame on) and returns a finished AsyncOperation.
using System;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes;

        public byte[] data => bytes;
    }

    public class UnityWebRequest : IDisposable
    {
        private readonly string m_Url;
        private HttpResult m_Result;
        private int m_Frame;

        private UnityWebRequest(string url)
        {
            m_Url = url;
        }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public bool isDone => m_Result != null && Time.frameCount > m_Frame;

        public string error => m_Result?.error;

        public float downloadProgress => isDone ? 1f : 0f;

        public float uploadProgress => isDone ? 1f : 0f;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public AsyncOperation Send()
        {
            if (m_Result == null)
            {
                m_Frame = Time.frameCount;
                m_Result = HttpResult.Send(m_Url, null);
                downloadHandler.bytes = m_Result.data ?? new byte[0];
            }
            return AsyncOperation.Done();
        }

        public void Dispose()
        {
        }
    }
}
