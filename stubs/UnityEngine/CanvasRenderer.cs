// Stand-in for Unity's engine (see README): CanvasRenderer (nothing is drawn here).
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
    }
}
