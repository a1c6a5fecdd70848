// Stand-in for Unity's engine (see README): AsyncOperation, a yield that waits until isDone.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;

        public bool isDone { get { return m_IsDone; } }
    }
}
