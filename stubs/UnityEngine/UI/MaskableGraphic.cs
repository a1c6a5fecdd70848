// Stand-in for Unity's engine (see README): MaskableGraphic, the base of Text and Image.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
