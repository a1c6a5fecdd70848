// Stand-in for Unity's engine (see README): Debug, writes each message as a line on standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object s_Lock = new object();

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        internal static void LogException(Exception exception) { Write("Exception: ", exception); }

        private static void Write(string prefix, object message)
        {
            lock (s_Lock)
            {
                Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
                Console.Out.Flush();
            }
        }
    }
}
