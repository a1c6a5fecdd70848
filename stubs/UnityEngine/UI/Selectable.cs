// Stand-in for Unity's engine (see README): Selectable, the base of the UI controls (interactable).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        internal bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        internal bool IsInteractable() { return m_Interactable && isActiveAndEnabled; }
    }
}
