using System;
using System.Collections.Generic;

namespace Framework.Core
{
    /// <summary>
    /// Events by name. Handlers run in the order they registered, at once, on the caller's thread.
    /// </summary>
    public static class EventManager
    {
        private static readonly Dictionary<string, Action<Bundle>> handlers = new Dictionary<string, Action<Bundle>>();

        /// <summary>
        /// An event nobody listens to is dropped.
        /// </summary>
        public static void Post(string evt, Bundle bundle = null)
        {
            Action<Bundle> handler;
            if (handlers.TryGetValue(evt, out handler) && handler != null)
            {
                handler(bundle);
            }
        }

        public static void Register(string evt, Action<Bundle> handler)
        {
            Action<Bundle> current;
            handlers.TryGetValue(evt, out current);
            handlers[evt] = current + handler;
        }

        /// <summary>
        /// A null handler removes every handler of the event.
        /// </summary>
        public static void UnRegister(string evt, Action<Bundle> handler = null)
        {
            if (handler == null)
            {
                handlers.Remove(evt);
                return;
            }
            Action<Bundle> current;
            if (handlers.TryGetValue(evt, out current))
            {
                current -= handler;
                if (current == null)
                {
                    handlers.Remove(evt);
                }
                else
                {
                    handlers[evt] = current;
                }
            }
        }
    }
}
