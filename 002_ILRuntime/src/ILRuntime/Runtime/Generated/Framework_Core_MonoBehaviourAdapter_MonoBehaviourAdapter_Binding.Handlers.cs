/*
 * Lets interpreted script code read two boolean properties of a host MonoBehaviourAdapter object.
 * Each handler takes the instance from the single argument slot just below the stack top, converts
 * it with CheckCLRTypes and releases the slot. It then reads the property and writes the result
 * into that same slot, so one argument slot in gives one result slot out.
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
    unsafe partial class Framework_Core_MonoBehaviourAdapter_MonoBehaviourAdapter_Binding
    {
        static StackObject* get_IsAwake_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The result reuses the slot the instance occupied; PushObject writes there and
            // returns the pointer just past it, which becomes the new stack top.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter instance_of_this_method = (Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)typeof(Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // Freeing the slot before the property read is fine because the local already holds
            // the instance reference.
            __intp.Free(ptr_of_this_method);


            var result_of_this_method = instance_of_this_method.IsAwake;

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static StackObject* get_IsStart_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter instance_of_this_method = (Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter)typeof(Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            var result_of_this_method = instance_of_this_method.IsStart;

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
