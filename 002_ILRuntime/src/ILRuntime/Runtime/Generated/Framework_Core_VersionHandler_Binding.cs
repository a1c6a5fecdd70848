/*
 * Lets interpreted code call the static VersionHandler.CheckFiles(Manifest) as ordinary host code.
 * Register finds the method by reflection and hooks CheckFiles_0 in as its redirection, which pops
 * the one Manifest argument, runs the real method and pushes its result.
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
    unsafe class Framework_Core_VersionHandler_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Instance is left out because CheckFiles is static; GetMethod also matches the exact
            // parameter list, here one Manifest.
            BindingFlags flag = System.Reflection.BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::Framework.Core.VersionHandler);
            args = new Type[]{typeof(global::Framework.Core.Manifest)};
            method = type.GetMethod("CheckFiles", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, CheckFiles_0);
        }

        static StackObject* CheckFiles_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            global::ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // With a single argument, the result goes into that argument's own slot at esp minus
            // 1, so the call leaves one value where one was consumed.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::Framework.Core.Manifest manifest = (global::Framework.Core.Manifest)typeof(global::Framework.Core.Manifest).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            var result_of_this_method = global::Framework.Core.VersionHandler.CheckFiles(manifest);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
