/*
 * Binds two UIToggleGroup methods for script calls: one selects a toggle by index, the other
 * reports which one is active. Both find the instance in the deepest argument slot and convert it
 * with CheckCLRTypes. They free every slot they read and return the new stack top, which sits at
 * the instance's old slot.
 */
using System;
using System.Collections.Generic;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
using CLRTypes = ILRuntime.CLR.Utils.Extensions;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe partial class Framework_Core_UI_UIToggleGroup_Binding
    {
        /// <summary>
        /// Stack layout is the instance at esp-2 and the index at esp-1. Nothing is returned.
        /// </summary>
        static StackObject* SetToggleActive_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // The index is passed to SetToggleActive as given; this handler does not check it
            // against the group's size.
            int index = (int)CLRTypes.CheckCLRTypes(typeof(int), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            var instance = (Framework.Core.UI.UIToggleGroup)CLRTypes.CheckCLRTypes(typeof(Framework.Core.UI.UIToggleGroup), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            instance.SetToggleActive(index);
            return ret;
        }

        /// <summary>
        /// Only the instance is on the stack; the index goes into its slot.
        /// </summary>
        static StackObject* GetActiveToggleIndex_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            var instance = (Framework.Core.UI.UIToggleGroup)CLRTypes.CheckCLRTypes(typeof(Framework.Core.UI.UIToggleGroup), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            int result = instance.GetActiveToggleIndex();
            // The int result overwrites the freed instance slot, and PushObject returns the slot
            // after it, so this call leaves the stack depth unchanged.
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }
    }
}
