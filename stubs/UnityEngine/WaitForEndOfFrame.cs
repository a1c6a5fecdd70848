// Stand-in for Unity's engine (see README): WaitForEndOfFrame, resumes a coroutine at the end of the frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
