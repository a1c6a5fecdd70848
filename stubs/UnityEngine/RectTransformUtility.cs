// Stand-in for Unity's engine (see README): RectTransformUtility, screen-point tests on rects (screen = world).
namespace UnityEngine
{
    public sealed class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return rect.rect.Contains(rect.InverseTransformPoint(screenPoint));
        }
    }
}
