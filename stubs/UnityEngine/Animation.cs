// Stand-in for Unity's engine (see README): Animation (nothing is played here).
namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
    }
}
