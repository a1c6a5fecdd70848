/*
 * Registers a redirection for the Capture.Value getter and supplies the handler behind it. The
 * handler takes the Capture instance off the interpreter stack, reads its Value and pushes the
 * string back into the same slot.
 */
namespace ILRuntime.Runtime.Generated
{
    using System;
    using System.Collections.Generic;
    using ILRuntime.CLR.Utils;
    
    internal class System_Text_RegularExpressions_Capture_Binding
    {
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            valueRedirection;

        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static;
            System.Reflection.MethodBase method;
            System.Type[] args;
            Type type = typeof(System.Text.RegularExpressions.Capture);
            args = new Type[]{};
            // get_Value is the getter behind the Value property, and the empty args array selects
            // the parameterless form.
            method = type.GetMethod("get_Value", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Value_0);
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* get_Value_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // Only the instance is on the stack, so __ret and the instance slot are the same slot.
            // The string result overwrites the Capture reference after that reference has been
            // read and freed.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.Text.RegularExpressions.Capture instance_of_this_method = (System.Text.RegularExpressions.Capture)typeof(System.Text.RegularExpressions.Capture).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // Value is the text the capture matched; a capture from a failed match gives an empty
            // string, not null.
            var result_of_this_method = instance_of_this_method.Value;

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
