/*
 * Binds the assignment to UISwitchLayout.activeIndex so script code can set it on a host object.
 * The top argument is consumed and freed before the instance below it, and the returned pointer
 * leaves neither slot on the stack.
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
    internal unsafe partial class Framework_Core_UI_UISwitchLayout_Binding
    {
        /// <summary>
        /// Stack layout is the instance at esp-2 and the index at esp-1. Nothing is returned.
        /// </summary>
        static StackObject* set_activeIndex_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // CheckCLRTypes turns the raw slot content into a CLR int; no range check happens
            // here, so negative or large indexes reach the field as given.
            int value = (int)CLRTypes.CheckCLRTypes(typeof(int), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            var instance = (Framework.Core.UI.UISwitchLayout)CLRTypes.CheckCLRTypes(typeof(Framework.Core.UI.UISwitchLayout), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            instance.activeIndex = value;
            return ret;
        }
    }
}
