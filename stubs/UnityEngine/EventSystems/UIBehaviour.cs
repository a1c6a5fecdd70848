// Stand-in for Unity's engine (see README): UIBehaviour, the base of the UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
