// Stand-in for Unity's engine (see README): Renderer and the renderers the code names (nothing is drawn here).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; }
    }
}
