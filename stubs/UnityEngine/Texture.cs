// Stand-in for Unity's engine (see README): Texture, an image's size (no pixels are drawn here).
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width = 100;
        internal int m_Height = 100;

        internal Texture()
        {
        }

        public int width { get { return m_Width; } set { m_Width = value; } }
        public int height { get { return m_Height; } set { m_Height = value; } }
    }
}
