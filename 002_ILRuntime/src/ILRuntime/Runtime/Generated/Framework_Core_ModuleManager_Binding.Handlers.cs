/*
 * A generated ILRuntime handler that lets interpreted code call ModuleManager.IsModuleOpen on the
 * real CLR object, reading its arguments directly off the interpreter stack.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class Framework_Core_ModuleManager_Binding
    {
        static StackObject* IsModuleOpen_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The call takes two slots, instance then name, so the result is written where the
            // instance was.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // The last argument is on top: esp-1 holds the name and esp-2 the instance, and each
            // slot is freed once it has been read.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String @name = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            Framework.Core.ModuleManager instance_of_this_method = (Framework.Core.ModuleManager)typeof(Framework.Core.ModuleManager).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            var result_of_this_method = instance_of_this_method.IsModuleOpen(@name);

            // PushObject stores the bool in the slot at __ret and returns the new stack top.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
