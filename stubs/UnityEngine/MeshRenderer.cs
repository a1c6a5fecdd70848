// Stand-in for Unity's engine (see README): MeshRenderer (nothing is drawn here).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
