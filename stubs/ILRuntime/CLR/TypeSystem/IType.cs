// Stand-in for ILRuntime: a type known to the AppDomain.
using System;

namespace ILRuntime.CLR.TypeSystem
{
    public interface IType
    {
        string FullName { get; }

        Type ReflectionType { get; }
    }
}
