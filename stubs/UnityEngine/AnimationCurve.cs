// Stand-in for Unity's engine (see README): AnimationCurve, serialized curve data (only held, never evaluated).
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
    }
}
