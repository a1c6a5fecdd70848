// Stand-in for Unity's engine (see README): Renderer, the base of the renderers (sorting order only; nothing is drawn here).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }
}
