// Stand-in for ILRuntime: a slot of the interpreter stack; an object's value lives in the managed list at Value.
using System.Collections.Generic;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Stack
{
    public struct StackObject
    {
        public ObjectTypes ObjectType;
        // Object: index into the managed list. StackObjectReference: with ValueLow, the address of the slot referred to.
        public int Value;
        public int ValueLow;

        public static unsafe object ToObject(StackObject* esp, AppDomain appdomain, IList<object> mStack)
        {
            if (esp->ObjectType == ObjectTypes.StackObjectReference)
            {
                esp = *(StackObject**)&esp->Value;
            }
            return esp->ObjectType == ObjectTypes.Object ? mStack[esp->Value] : null;
        }
    }
}
