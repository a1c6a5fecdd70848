// Stand-in for Unity's engine (see README): WaitForSeconds, resumes a coroutine after game time has passed.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
}
