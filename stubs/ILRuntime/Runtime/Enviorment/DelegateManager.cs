// Stand-in for ILRuntime: the delegate registrations (compiled scripts need no adaptors, so they are only noted).
using System;
using System.Collections.Generic;

namespace ILRuntime.Runtime.Enviorment
{
    public class DelegateManager
    {
        readonly HashSet<Type> registered = new HashSet<Type>();

        public void RegisterMethodDelegate<T1>()
        {
            registered.Add(typeof(Action<T1>));
        }

        public void RegisterFunctionDelegate<T1, TResult>()
        {
            registered.Add(typeof(Func<T1, TResult>));
        }

        public bool IsRegistered(Type delegateType)
        {
            return registered.Contains(delegateType);
        }
    }
}
