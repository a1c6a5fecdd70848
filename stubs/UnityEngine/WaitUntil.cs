// Stand-in for Unity's engine (see README): WaitUntil, resumes a coroutine once its predicate holds.
using System;

namespace UnityEngine
{
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }

        public override bool keepWaiting { get { return !m_Predicate(); } }
    }
}
