// Stand-in for Unity's engine (see README): UnityException, thrown where the engine refuses a call.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
