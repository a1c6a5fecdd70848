// Replacement for DOTween: the plugin option types named by TweenerCore's type arguments.
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }

    public struct FloatOptions
    {
    }

    public struct ColorOptions
    {
    }

    public struct PathOptions
    {
    }
}
