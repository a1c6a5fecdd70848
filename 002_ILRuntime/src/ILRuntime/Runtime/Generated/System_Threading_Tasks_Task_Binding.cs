/*
 * Lets script code attach a continuation to a Task through ContinueWith(Action<Task>). The handler
 * pops the delegate and the Task from the interpreter stack, calls the real ContinueWith and
 * pushes back the continuation Task. When the returned object is a cross-binding adaptor, the
 * handler pushes the script instance that the adaptor wraps, so script code gets its own object
 * back.
 */
namespace ILRuntime.Runtime.Generated
{
    using System;
    using System.Collections.Generic;
    using ILRuntime.CLR.Utils;
    using ILRuntime.Runtime.Enviorment;
    
    internal class System_Threading_Tasks_Task_Binding
    {
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            continueWithRedirection;

        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static;
            System.Reflection.MethodBase method;
            System.Type[] args;
            Type type = typeof(System.Threading.Tasks.Task);
            // Only the overload taking a single Action<Task> is matched; the overloads with a
            // cancellation token, scheduler or options, and those taking a Func, are not.
            args = new Type[]{typeof(System.Action<System.Threading.Tasks.Task>)};
            method = type.GetMethod("ContinueWith", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ContinueWith_0);
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* ContinueWith_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // The delegate and the Task instance are both consumed, so the result overwrites the
            // Task's slot two below __esp.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            // The delegate is the last argument, so it sits nearest the top and is read and freed
            // before the instance.
            System.Action<System.Threading.Tasks.Task> @continuationAction = (System.Action<System.Threading.Tasks.Task>)typeof(System.Action<System.Threading.Tasks.Task>).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            System.Threading.Tasks.Task instance_of_this_method = (System.Threading.Tasks.Task)typeof(System.Threading.Tasks.Task).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The action runs after the original task finishes, possibly on another thread, and
            // the returned Task completes once the action has run.
            var result_of_this_method = instance_of_this_method.ContinueWith(continuationAction);

            object obj_result_of_this_method = result_of_this_method;
            // An adaptor stands in on the CLR side for an interpreted object. Pushing its
            // ILInstance hands script the underlying object rather than the wrapper, and any other
            // result is pushed unchanged.
            if(obj_result_of_this_method is CrossBindingAdaptorType)
            {    
                return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, ((CrossBindingAdaptorType)obj_result_of_this_method).ILInstance);
            }
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
