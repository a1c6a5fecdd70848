/*
 * Lets interpreted scripts register per-frame callbacks. Register redirects
 * UpdateManager.AddUpdate and DelUpdate, each taking one Action, to static wrappers. Each wrapper
 * reads the callback and the component instance from the interpreter stack, frees both slots and
 * calls the real method. It pushes nothing, since both methods return void.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
using CLRTypes = ILRuntime.CLR.Utils.Extensions;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe class Framework_Core_UpdateManager_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(Framework.Core.UpdateManager);

            args = new Type[] { typeof(Action) };
            method = type.GetMethod("AddUpdate", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, AddUpdate_0);

            args = new Type[] { typeof(Action) };
            method = type.GetMethod("DelUpdate", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, DelUpdate_1);
        }

        static StackObject* AddUpdate_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // The callback was pushed last, so it is at __esp - 1 and the UpdateManager instance
            // at __esp - 2; ret points at the instance slot.
            StackObject* ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            var update = (Action)CLRTypes.CheckCLRTypes(typeof(Action), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            var instance = (Framework.Core.UpdateManager)CLRTypes.CheckCLRTypes(typeof(Framework.Core.UpdateManager), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // AddUpdate ignores a null callback. Adding the same delegate twice makes it run twice
            // each frame.
            instance.AddUpdate(update);
            // Returning ret with nothing pushed drops both argument slots, as a void call leaves
            // no value.
            return ret;
        }

        static StackObject* DelUpdate_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            var update = (Action)CLRTypes.CheckCLRTypes(typeof(Action), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            var instance = (Framework.Core.UpdateManager)CLRTypes.CheckCLRTypes(typeof(Framework.Core.UpdateManager), StackObject.ToObject(ptr, domain, __mStack));
            __intp.Free(ptr);

            // List.Remove drops only the first equal delegate, so a callback added twice needs two
            // DelUpdate calls. Removing one that was never added does nothing.
            instance.DelUpdate(update);
            return ret;
        }
    }
}
