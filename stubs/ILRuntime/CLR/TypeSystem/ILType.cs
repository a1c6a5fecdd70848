// Stand-in for ILRuntime: a type of the hot-update assembly (a compiled type here).
using System;

namespace ILRuntime.CLR.TypeSystem
{
    public class ILType : IType
    {
        public ILType(Type type)
        {
            ReflectionType = type;
        }

        public string FullName
        {
            get { return ReflectionType.FullName; }
        }

        public Type ReflectionType { get; private set; }
    }
}
