// Stand-in for Unity's engine (see README): DownloadHandlerTexture, makes a texture of a finished request's body.
namespace UnityEngine.Networking
{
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
