// Stand-in for Unity's engine (see README): Sprite, a rect of a texture (no pixels are drawn here).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Texture2D m_Texture;
        internal Rect m_Rect = new Rect(0f, 0f, 100f, 100f);

        internal Sprite()
        {
        }


        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, name = texture == null ? "" : texture.name };
        }
    }
}
