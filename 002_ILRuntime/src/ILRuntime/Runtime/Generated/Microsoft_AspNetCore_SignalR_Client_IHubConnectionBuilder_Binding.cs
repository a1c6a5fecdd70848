/*
 * Routes interpreted calls to IHubConnectionBuilder.Build to a direct stub. Register finds the
 * parameterless Build on the interface and maps it to Build_0, which takes the builder off the
 * interpreter stack, calls Build on it, and pushes the returned connection back.
 */
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ILRuntime.Runtime.Generated
{
    class Microsoft_AspNetCore_SignalR_Client_IHubConnectionBuilder_Binding
    {
        static CLRRedirectionDelegate buildRedirection;

        public Microsoft_AspNetCore_SignalR_Client_IHubConnectionBuilder_Binding()
        {
        }
        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits the lookup to members declared on the interface itself, so
            // GetMethod returns null for a member that is only inherited.
            BindingFlags flag = BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Instance;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::Microsoft.AspNetCore.SignalR.Client.IHubConnectionBuilder);
            args = new Type[] { };
            method = type.GetMethod("Build", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Build_0);
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* Build_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // Only the instance occupies the stack for this call, so the result goes one slot
            // below the top, where the instance sits.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            global::Microsoft.AspNetCore.SignalR.Client.IHubConnectionBuilder instance_of_this_method = (global::Microsoft.AspNetCore.SignalR.Client.IHubConnectionBuilder)typeof(global::Microsoft.AspNetCore.SignalR.Client.IHubConnectionBuilder).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // The slot is freed once its value is read, because PushObject then writes the result
            // back into it.
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.Build();
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
