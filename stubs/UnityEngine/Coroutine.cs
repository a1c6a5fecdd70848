// Stand-in for Unity's engine (see README): Coroutine, an IEnumerator run by the frame loop on its MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Wait;
        private float m_WaitUntilTime;
        private int m_WaitFrame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame { get { return m_Wait is WaitForEndOfFrame; } }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        /// <summary>Whether what the coroutine last yielded lets it go on now.</summary>
        internal bool Ready()
        {
            if (m_Wait is WaitForEndOfFrame) return true;
            if (Time.frameCount <= m_WaitFrame) return false;
            switch (m_Wait)
            {
                case WaitForSeconds _:
                    return Time.time >= m_WaitUntilTime;
                case Coroutine co:
                    return co.m_Done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        internal void Resume()
        {
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) Stop();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = y;
                m_WaitFrame = Time.frameCount;
                if (y is WaitForSeconds w) m_WaitUntilTime = Time.time + w.m_Seconds;
                return;
            }
        }
    }
}
