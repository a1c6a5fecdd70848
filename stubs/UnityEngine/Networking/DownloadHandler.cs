// Stand-in for Unity's engine (see README): DownloadHandler, keeps a finished request's body.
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
}
