// Stand-in for Unity's engine (see README): PointerEventData, what a pointer event tells its handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
        }

        internal PointerEventData()
        {
        }

        public Vector2 position { get; set; }
        internal Vector2 delta { get; set; }
        public InputButton button { get; set; }
        internal GameObject pointerPress { get; set; }
        public Camera pressEventCamera { get { return Camera.main; } }
    }
}
