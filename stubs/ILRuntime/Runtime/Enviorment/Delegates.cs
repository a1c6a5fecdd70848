// Stand-in for ILRuntime: the delegate types of the CLR bindings' registrations.
using System.Collections.Generic;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Enviorment
{
    public unsafe delegate StackObject* CLRRedirectionDelegate(ILIntepreter intp, StackObject* esp, IList<object> mStack, CLRMethod method, bool isNewObj);

    public delegate object CLRFieldGetterDelegate(ref object target);

    public delegate void CLRFieldSetterDelegate(ref object target, object value);

    public unsafe delegate StackObject* CLRFieldBindingDelegate(ref object target, ILIntepreter __intp, StackObject* __esp, IList<object> __mStack);

    public delegate object CLRMemberwiseCloneDelegate(ref object target);

    public delegate object CLRCreateDefaultInstanceDelegate();
}
