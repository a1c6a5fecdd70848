/*
 * Routes three static Regex helpers called from script to handlers here: IsMatch(input, pattern),
 * Replace(input, pattern, replacement) and Match(input, pattern). None of them has an instance, so
 * each handler consumes exactly as many stack slots as the method has parameters. It writes the
 * result into the lowest of those slots. Each call passes the pattern as a string, so the static
 * Regex methods parse it on each call, apart from what their built-in cache keeps.
 */
namespace ILRuntime.Runtime.Generated
{
    using System;
    using System.Collections.Generic;
    using ILRuntime.CLR.Utils;
    
    internal partial class System_Text_RegularExpressions_Regex_Binding
    {
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            isMatchRedirection;
        
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            replaceRedirection;
        
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            matchRedirection;
        
        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static;
            System.Reflection.MethodBase method;
            System.Type[] args;
            Type type = typeof(System.Text.RegularExpressions.Regex);
            // Only the static forms of IsMatch and Match take two strings, and only the static
            // Replace takes three, so these exact parameter lists select static methods even
            // though the flag also admits instance members.
            args = new Type[]{typeof(System.String), typeof(System.String)};
            method = type.GetMethod("IsMatch", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, IsMatch_0);
            args = new Type[]{typeof(System.String), typeof(System.String), typeof(System.String)};
            method = type.GetMethod("Replace", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Replace_1);
            args = new Type[]{typeof(System.String), typeof(System.String)};
            method = type.GetMethod("Match", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Match_2);
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* Replace_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // There are three string arguments and no instance, so the result goes into the slot
            // of the first argument, three below __esp.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 3);

            // Arguments are read in reverse parameter order: replacement is nearest the top, then
            // pattern, then input at the bottom.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.String @replacement = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            System.String @pattern = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // Input is the first parameter, so it is the deepest slot, and its slot becomes __ret
            // once it is freed.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 3);
            System.String @input = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            // For example, input "a1b2" with pattern "\d" and replacement "" gives "ab". An
            // invalid pattern throws ArgumentException, and a null argument throws
            // ArgumentNullException.
            var result_of_this_method = System.Text.RegularExpressions.Regex.Replace(input, pattern, replacement);

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* Match_2(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // There are two arguments, with input below pattern, so the Match object replaces
            // input's slot two below __esp.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.String @pattern = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            System.String @input = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            // A failed match still returns a non-null Match whose Success is false and whose Value
            // is empty, so script code has to test Success rather than null.
            var result_of_this_method = System.Text.RegularExpressions.Regex.Match(input, pattern);

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
