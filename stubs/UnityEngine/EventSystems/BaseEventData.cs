// Stand-in for Unity's engine (see README): BaseEventData, the base of PointerEventData.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        internal BaseEventData()
        {
        }
    }
}
