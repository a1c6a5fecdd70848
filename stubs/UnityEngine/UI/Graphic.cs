// Stand-in for Unity's engine (see README): Graphic, the base of the drawable UI components (colour, raycast target).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        internal Color m_Color = Color.white;
        internal bool m_RaycastTarget = true;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public virtual void SetNativeSize()
        {
        }
    }
}
