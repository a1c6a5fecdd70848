// Stand-in for Unity's engine (see README): the download handlers, which keep a finished request's body.
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private byte[] m_Data;
        private bool m_IsDone;

        internal DownloadHandler()
        {
        }

        public bool isDone { get { return m_IsDone; } }
        public byte[] data { get { return m_Data; } }
        public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }

        internal virtual void Receive(byte[] data)
        {
            m_Data = data;
            m_IsDone = true;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D m_Texture;

        public DownloadHandlerTexture(bool readable)
        {
        }

        public Texture2D texture { get { return m_Texture; } }

        internal override void Receive(byte[] data)
        {
            m_Texture = data == null ? null : Texture2D.FromBytes(data, "");
            base.Receive(data);
        }
    }
}
