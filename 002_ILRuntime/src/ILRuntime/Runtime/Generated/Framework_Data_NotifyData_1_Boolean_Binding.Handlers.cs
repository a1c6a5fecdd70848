/*
 * Binds the Value property of NotifyData<bool> for script code and handles the instance as a value
 * held by copy. Each handler resolves the instance slot through any reference to reach the real
 * storage and works on a local copy. It then calls WriteBackInstance so the copy replaces the
 * stored one, and only after that frees the instance slot. The setter reads and frees the value
 * argument first and returns the stack top at the instance slot; the getter pushes the bool into
 * that slot instead.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class Framework_Data_NotifyData_1_Boolean_Binding
    {
        static StackObject* set_Value_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            global::ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Boolean @value = (System.Boolean)typeof(System.Boolean).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // The slot may hold a reference to another stack location; resolving it means the copy
            // comes from the real storage rather than from the reference.
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            global::Framework.Data.NotifyData<System.Boolean> instance_of_this_method = (global::Framework.Data.NotifyData<System.Boolean>)typeof(global::Framework.Data.NotifyData<System.Boolean>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

            instance_of_this_method.Value = @value;

            // The raw, unresolved pointer is passed again because WriteBackInstance does its own
            // resolving, and the same raw slot is freed afterwards.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);

            __intp.Free(ptr_of_this_method);
            return __ret;
        }

        static StackObject* get_Value_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            global::ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            global::Framework.Data.NotifyData<System.Boolean> instance_of_this_method = (global::Framework.Data.NotifyData<System.Boolean>)typeof(global::Framework.Data.NotifyData<System.Boolean>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

            var result_of_this_method = instance_of_this_method.Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);

            __intp.Free(ptr_of_this_method);
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Stores the changed copy back where the struct lives, so the script sees the change.
        /// </summary>
        static void WriteBackInstance(global::ILRuntime.Runtime.Enviorment.AppDomain __domain, StackObject* ptr_of_this_method, IList<object> __mStack, ref global::Framework.Data.NotifyData<System.Boolean> instance_of_this_method)
        {
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            // Only a slot whose resolved kind is Object is written. Its Value is an index into the
            // managed stack, and that entry is replaced by the copy. Any other slot kind falls
            // through the switch with no write.
            switch(ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.Object:
                    {
                        __mStack[ptr_of_this_method->Value] = instance_of_this_method;
                    }
                    break;
            }
        }
    }
}
