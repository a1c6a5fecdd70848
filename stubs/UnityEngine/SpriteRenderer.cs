// Stand-in for Unity's engine (see README): SpriteRenderer, keeps its sprite (nothing is drawn here).
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
