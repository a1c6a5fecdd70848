// Stand-in for ILRuntime: matches a generic method definition against closed argument types.
using System;
using System.Reflection;

namespace ILRuntime.Runtime
{
    public static class Extensions
    {
        public static bool MatchGenericParameters(this MethodInfo m, Type[] genericArguments, Type returnType, params Type[] parameters)
        {
            if (m.GetGenericArguments().Length != genericArguments.Length)
            {
                return false;
            }
            MethodInfo closed;
            try
            {
                closed = m.MakeGenericMethod(genericArguments);
            }
            catch (ArgumentException)
            {
                return false;
            }
            if (closed.ReturnType != returnType)
            {
                return false;
            }
            ParameterInfo[] ps = closed.GetParameters();
            if (ps.Length != parameters.Length)
            {
                return false;
            }
            for (int i = 0; i < ps.Length; i++)
            {
                if (ps[i].ParameterType != parameters[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
