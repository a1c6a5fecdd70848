// Stand-in for ILRuntime: turns a value read from the stack into the host type a binding expects.
using System;

namespace ILRuntime.CLR.Utils
{
    public static class Extensions
    {
        public static object CheckCLRTypes(this Type pt, object obj)
        {
            if (obj == null || pt.IsInstanceOfType(obj))
            {
                return obj;
            }
            if (pt.IsEnum)
            {
                return Enum.ToObject(pt, obj);
            }
            if (pt.IsPrimitive && obj is IConvertible)
            {
                return Convert.ChangeType(obj, pt);
            }
            Delegate d = obj as Delegate;
            if (d != null && typeof(Delegate).IsAssignableFrom(pt))
            {
                return Delegate.CreateDelegate(pt, d.Target, d.Method);
            }
            return obj;
        }
    }
}
