// Stand-in for Unity's engine (see README): AudioClip, a sound asset (nothing is played here).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }
}
