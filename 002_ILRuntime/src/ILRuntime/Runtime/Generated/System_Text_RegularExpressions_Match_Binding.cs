/*
 * Registers a redirection for the Match.Groups getter and supplies its handler. The handler pops
 * the Match instance from the interpreter stack, reads Groups and pushes the GroupCollection into
 * the instance's place. Together with the GroupCollection indexer and Capture.Value redirections
 * in this namespace, it covers the chain match.Groups[i].Value.
 */
namespace ILRuntime.Runtime.Generated
{
    using System;
    using System.Collections.Generic;
    using ILRuntime.CLR.Utils;
    
    internal class System_Text_RegularExpressions_Match_Binding
    {
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            groupsRedirection;

        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static;
            System.Reflection.MethodBase method;
            System.Type[] args;
            Type type = typeof(System.Text.RegularExpressions.Match);
            args = new Type[]{};
            method = type.GetMethod("get_Groups", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Groups_0);
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* get_Groups_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // Only the instance is consumed, so the result reuses its slot: __ret is the same slot
            // that is read at Minus(__esp, 1).
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.Text.RegularExpressions.Match instance_of_this_method = (System.Text.RegularExpressions.Match)typeof(System.Text.RegularExpressions.Match).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // Groups[0] is the whole match, and numbered groups follow in the order of their
            // opening parentheses.
            var result_of_this_method = instance_of_this_method.Groups;

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
