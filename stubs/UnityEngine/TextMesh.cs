// Stand-in for Unity's engine (see README): TextMesh, keeps its text (nothing is drawn here).
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; }
    }
}
