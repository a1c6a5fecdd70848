// Stand-in for ILRuntime: a host method as the interpreter hands it to a redirection.
using System.Reflection;

namespace ILRuntime.CLR.Method
{
    public class CLRMethod
    {
        public CLRMethod(MethodBase method)
        {
            Method = method;
        }

        public MethodBase Method { get; private set; }
    }
}
