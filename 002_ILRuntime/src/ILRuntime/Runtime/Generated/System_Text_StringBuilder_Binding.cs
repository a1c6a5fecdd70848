/*
 * Gives script code a direct path for creating a StringBuilder with no arguments and appending
 * strings to it. Register finds Append(string) and the parameterless constructor by exact
 * signature and registers a handler for each. The handlers work through the interpreter's
 * evaluation stack: they pop arguments, call the real StringBuilder member and push the result.
 */
namespace ILRuntime.Runtime.Generated
{
    using System;
    using System.Collections.Generic;
    using ILRuntime.CLR.Utils;
    
    internal class System_Text_StringBuilder_Binding
    {
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            appendRedirection;

        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            ctorRedirection;

        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static;
            System.Reflection.MethodBase method;
            System.Type[] args;
            Type type = typeof(System.Text.StringBuilder);
            // Only the string overload of Append is matched; appends of other types do not fit
            // this signature.
            args = new Type[]{typeof(System.String)};
            method = type.GetMethod("Append", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Append_0);
            args = new Type[]{};
            // GetConstructor with an empty argument list picks new StringBuilder(); the
            // constructors taking a capacity or an initial string are not matched here.
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* Append_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // Append consumes the builder and the string, so the returned builder is written into
            // the builder's own slot, two below __esp.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.String @value = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            System.Text.StringBuilder instance_of_this_method = (System.Text.StringBuilder)typeof(System.Text.StringBuilder).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // Append changes the builder in place and returns that same instance, which is what
            // lets script chain calls such as sb.Append(a).Append(b). A null value appends
            // nothing.
            var result_of_this_method = instance_of_this_method.Append(value);

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Constructor handler: there are no arguments on the stack, so the new empty builder is
        /// pushed at __esp and the stack grows by one slot.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* Ctor_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;


            var result_of_this_method = new System.Text.StringBuilder();

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__esp, __mStack, result_of_this_method);
        }



    }
}
