// Stand-in for Unity's engine (see README): HorizontalOrVerticalLayoutGroup, holds its spacing.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        internal float m_Spacing;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }
}
