// Stand-in for Unity's engine (see README): Text, a UI label that keeps its text.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        internal string m_Text = "";
        internal int m_FontSize = 14;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }
}
