// Stand-in for Unity's engine (see README): SpriteAtlas, only so that UnityEngine.U2D exists for the files that import it.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
    }
}
