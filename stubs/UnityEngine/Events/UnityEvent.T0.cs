// Stand-in for Unity's engine (see README): UnityEvent<T0>, a list of one-argument listeners invoked in order.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
        }
    }
}
