// Stand-in for Unity's engine (see README): Image, a UI picture that keeps its sprite and fill.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        internal Sprite m_Sprite;
        internal float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        public override void SetNativeSize()
        {
            if (m_Sprite != null && transform is RectTransform rt)
            {
                rt.sizeDelta = new Vector2(m_Sprite.m_Rect.width, m_Sprite.m_Rect.height);
            }
        }
    }
}
