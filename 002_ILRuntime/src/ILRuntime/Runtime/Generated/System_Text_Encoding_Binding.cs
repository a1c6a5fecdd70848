/*
 * Lets interpreted code call three members of System.Text.Encoding: the UTF8 getter,
 * GetBytes(string) and the Default getter. Register looks each one up by exact signature and
 * registers a static handler for it with the AppDomain. Each handler reads its arguments from the
 * interpreter's evaluation stack, calls the real Encoding member and pushes the result back. It
 * returns the resulting stack pointer to the interpreter.
 */
namespace ILRuntime.Runtime.Generated
{
    using System;
    using System.Collections.Generic;
    using ILRuntime.CLR.Utils;
    
    internal class System_Text_Encoding_Binding
    {
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            utf8Redirection;
        
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            getBytesRedirection;

        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            defaultRedirection;

        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Combining Public, Instance and Static with DeclaredOnly lets one flag set find both
            // the static getters and the instance GetBytes, while skipping members inherited from
            // base types.
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static;
            System.Reflection.MethodBase method;
            System.Type[] args;
            Type type = typeof(System.Text.Encoding);
            args = new Type[]{};
            // get_UTF8 is the getter behind the UTF8 property, and the empty args array selects
            // the parameterless form.
            method = type.GetMethod("get_UTF8", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_UTF8_0);
            // Only the single-string overload of GetBytes matches this signature, so the char[]
            // overloads are not redirected.
            args = new Type[]{typeof(System.String)};
            method = type.GetMethod("GetBytes", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetBytes_1);
            args = new Type[]{};
            method = type.GetMethod("get_Default", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Default_2);
        }

        /// <summary>
        /// The getter is static and has no arguments, so nothing is read from the stack and the
        /// result is pushed at __esp itself, which grows the stack by one slot.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* get_UTF8_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;


            var result_of_this_method = System.Text.Encoding.UTF8;

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__esp, __mStack, result_of_this_method);
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* GetBytes_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // The call consumes two slots, the Encoding instance and the string, and the byte
            // array is written to the lower one. For example, with __esp at slot 10 the arguments
            // sit at 9 and 8, and the result lands in 8.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);

            // The last argument sits nearest the top, so the string is read and freed first, and
            // then the instance below it.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.String @s = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            System.Text.Encoding instance_of_this_method = (System.Text.Encoding)typeof(System.Text.Encoding).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // With UTF8, "abc" yields a 3-byte array; a null string makes GetBytes throw
            // ArgumentNullException.
            var result_of_this_method = instance_of_this_method.GetBytes(@s);

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* get_Default_2(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;


            // Unlike UTF8, this value depends on the runtime: on .NET Framework it is the system
            // ANSI code page, and on .NET Core and later it is UTF-8.
            var result_of_this_method = System.Text.Encoding.Default;

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__esp, __mStack, result_of_this_method);
        }



    }
}
