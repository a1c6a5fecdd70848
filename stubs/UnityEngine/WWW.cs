// Stand-in for Unity's engine (see README): WWW, a download (http or file) finished on a later frame.
using System;
using System.IO;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string m_Url;
        private byte[] m_Bytes;
        private string m_Error;
        private bool m_IsDone;
        private Texture2D m_Texture;

        public WWW(string url)
        {
            m_Url = url;
            var task = Task.Run(async () =>
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return File.ReadAllBytes(new Uri(url).LocalPath);
                if (!url.Contains("://")) return File.ReadAllBytes(url);
                return await Networking.UnityWebRequest.Http.GetByteArrayAsync(url);
            });
            Engine.Track(task, () =>
            {
                if (task.IsFaulted) m_Error = task.Exception.GetBaseException().Message;
                else m_Bytes = task.Result;
                m_IsDone = true;
            });
        }

        public bool isDone { get { return m_IsDone; } }

        public string error { get { return m_Error; } }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null) m_Texture = Texture2D.FromBytes(m_Bytes, Path.GetFileNameWithoutExtension(m_Url));
                return m_Texture;
            }
        }

        public override bool keepWaiting { get { return !m_IsDone; } }

        public void Dispose()
        {
        }
    }
}
