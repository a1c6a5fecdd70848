// Stand-in for Unity's engine (see README): CanvasGroup, a group alpha over a subtree.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        internal float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }
}
