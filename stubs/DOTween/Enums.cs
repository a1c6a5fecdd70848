// Replacement for DOTween: the enums and the callback delegate the callers name.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>OutQuad is the default ease of a tweener.</summary>
    public enum Ease
    {
        Linear = 1,
        OutQuad = 6,
        InOutCubic = 10,
        InBack = 26,
        OutBack = 27
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Ignore,
        Full3D
    }
}
