/*
 * Redirects TimeSpan.ToString(string), the Days and Hours getters and the Int64 constructor, and
 * registers a factory for default TimeSpan values. TimeSpan is a value type, so the ToString
 * handler resolves the stack slot to the stored struct and calls the method on a local copy. It
 * writes that copy back with WriteBackInstance before freeing the slot, which keeps the caller's
 * storage in step with the copy.
 */
namespace ILRuntime.Runtime.Generated
{
    using System;
    using System.Collections.Generic;
    using ILRuntime.CLR.Utils;
    
    internal partial class System_TimeSpan_Binding
    {
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            toStringRedirection;
        
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            daysRedirection;
        
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            hoursRedirection;
        
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            ctorRedirection;
        
        static ILRuntime.Runtime.Enviorment.CLRCreateDefaultInstanceDelegate
            createDefaultInstanceRedirection;

        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static;
            System.Reflection.MethodBase method;
            System.Type[] args;
            Type type = typeof(System.TimeSpan);
            // Only the format-string overload of ToString is matched; the parameterless and
            // IFormatProvider forms are left alone.
            args = new Type[]{typeof(System.String)};
            method = type.GetMethod("ToString", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ToString_0);
            args = new Type[]{};
            method = type.GetMethod("get_Days", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Days_1);
            args = new Type[]{};
            method = type.GetMethod("get_Hours", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Hours_2);
            // Registers a factory with the AppDomain, alongside the method redirections, that
            // returns a default TimeSpan.
            app.RegisterCLRCreateDefaultInstance(type, CreateDefaultInstance_3);
            args = new Type[]{typeof(System.Int64)};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* ToString_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // The format string and the instance take two slots, and the result string is written
            // into the instance slot.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.String @format = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            // The instance slot may hold a reference to where the struct is stored rather than the
            // struct itself; GetObjectAndResolveReference follows it so that ToObject reads the
            // real value.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            System.TimeSpan instance_of_this_method = (System.TimeSpan)typeof(System.TimeSpan).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

            // For a span of 1 day, 2 hours and 3 minutes, the format "c" gives "1.02:03:00"; an
            // unrecognised format throws FormatException.
            var result_of_this_method = instance_of_this_method.ToString(format);

            // ptr_of_this_method was replaced by the resolved address above, so the original stack
            // slot is computed again for the write-back and Free.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);

            // The slot is freed only after WriteBackInstance has used it.
            __intp.Free(ptr_of_this_method);
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



        /// <summary>
        /// Returns a zero-length span, the same value as default(TimeSpan) and TimeSpan.Zero.
        /// </summary>
        static object CreateDefaultInstance_3()
        {
            return new System.TimeSpan();
        }
    }
}
