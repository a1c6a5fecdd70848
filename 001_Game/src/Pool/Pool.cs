/*
 * Generic object pool on a stack that reuses released objects last-in first-out, calling the
 * constructor's factory only when the stack is empty.
 */
using System;
using System.Collections.Generic;

namespace Game.Pool
{
    public class Pool<T>
    {
        private Func<T> m_onGet;

        private Stack<T> m_stack;

        public Pool(Func<T> onGet)
        {
            m_stack = new Stack<T>();

            m_onGet = onGet;
        }

        public void Relase(T target)
        {
            m_stack.Push(target);
        }

        /// <summary>
        /// Release A then B, and two Gets return B then A; a third Get calls the factory.
        /// </summary>
        public T Get()
        {
            if (m_stack.Count > 0)
            {
                var target = m_stack.Pop();
                return target;
            }

            return m_onGet();
        }
    }
}
