/*
 * Redirects interpreted calls to the host ViewManager's LoadViewEntity and UnloadViewEntity, which
 * both take two strings. Register resolves each one by reflection with the exact (String, String)
 * signature and binds it to its handler. Each handler reads the two strings and the ViewManager
 * instance off the interpreter stack, frees those slots and calls the real method. The load
 * handler pushes its result in place of the instance, while the unload handler pushes nothing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe class Framework_Core_ViewManager_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = System.Reflection.BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::Framework.Core.ViewManager);
            args = new Type[]{typeof(System.String), typeof(System.String)};
            method = type.GetMethod("LoadViewEntity", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, LoadViewEntity_0);
            args = new Type[]{typeof(System.String), typeof(System.String)};
            method = type.GetMethod("UnloadViewEntity", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, UnloadViewEntity_1);
        }

        static StackObject* LoadViewEntity_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            global::ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Three slots are consumed, the instance and two strings, so the result is written
            // where the instance sat, at esp minus 3.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            // Arguments sit in call order with the last one on top. For LoadViewEntity("ui",
            // "main"), fileName "main" is at esp minus 1 and location "ui" at esp minus 2, so they
            // are read in reverse and passed back as (location, fileName).
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String fileName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // Each slot is freed right after its value is copied into a local, so the interpreter
            // stops holding it before the real call runs.
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            System.String location = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::Framework.Core.ViewManager instance_of_this_method = (global::Framework.Core.ViewManager)typeof(global::Framework.Core.ViewManager).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            var result_of_this_method = instance_of_this_method.LoadViewEntity(location, fileName);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static StackObject* UnloadViewEntity_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            global::ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String fileName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            System.String location = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::Framework.Core.ViewManager instance_of_this_method = (global::Framework.Core.ViewManager)typeof(global::Framework.Core.ViewManager).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            instance_of_this_method.UnloadViewEntity(location, fileName);

            // Nothing is pushed for this void call, so returning the lowest consumed slot pops the
            // instance and both strings.
            return __ret;
        }



    }
}
