/*
 * Binds TimeSpan's Days and Hours getters and its ticks constructor for interpreted code, which
 * keeps the value type in managed stack slots. The getters resolve the instance slot to its
 * storage, read a copy and call WriteBackInstance before freeing the slot. They then push the int
 * result in the instance's place. The constructor either pushes a new value or, when called on an
 * existing variable, writes the built value into that variable through WriteBackInstance.
 */
namespace ILRuntime.Runtime.Generated
{
    using System;
    using System.Collections.Generic;
    using ILRuntime.CLR.Utils;

    internal partial class System_TimeSpan_Binding
    {
        static unsafe ILRuntime.Runtime.Stack.StackObject* get_Days_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            System.TimeSpan instance_of_this_method = (System.TimeSpan)typeof(System.TimeSpan).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

            // Days is the whole-day part: 1.5 days (36 hours) gives 1, and a negative span gives a
            // negative count.
            var result_of_this_method = instance_of_this_method.Days;

            // Reading Days does not change a TimeSpan, so this write-back stores a copy equal to
            // the stored one.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);

            __intp.Free(ptr_of_this_method);
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* get_Hours_2(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            System.TimeSpan instance_of_this_method = (System.TimeSpan)typeof(System.TimeSpan).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

            // Hours is the hour part left over after whole days, from -23 to 23: for 36 hours Days
            // is 1 and Hours is 12.
            var result_of_this_method = instance_of_this_method.Hours;

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);

            __intp.Free(ptr_of_this_method);
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// new TimeSpan(ticks) pushes the value; a constructor call on an existing struct
        /// (isNewObj false) writes it into the instance below the argument instead.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* Ctor_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // The ticks argument is at esp-1; for a new object its slot becomes the result slot.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.Int64 @ticks = (System.Int64)typeof(System.Int64).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // One tick is 100 nanoseconds, so 36,000,000,000 ticks give one hour and
            // 864,000,000,000 ticks give one day.
            var result_of_this_method = new System.TimeSpan(@ticks);

            if (!isNewObj)
            {
                // __ret was esp-1, the freed ticks slot; one step down is esp-2, which holds or
                // refers to the struct being initialized.
                __ret--;
                WriteBackInstance(__domain, __ret, __mStack, ref result_of_this_method);
                // Returning that slot pops both it and the argument, since a constructor call on
                // an existing value produces no result.
                return __ret;
            }

            // For new TimeSpan(ticks), the value replaces the ticks slot, so one argument in gives
            // one result out.
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Stores the copy back where the struct lives, so the script sees any change.
        /// </summary>
        static unsafe void WriteBackInstance(ILRuntime.Runtime.Enviorment.AppDomain __domain, ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method, IList<object> __mStack, ref System.TimeSpan instance_of_this_method)
        {
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            // Only an Object slot is updated, by replacing its __mStack entry at the Value index;
            // slots of any other kind are left as they were.
            switch(ptr_of_this_method->ObjectType)
            {
                case ILRuntime.Runtime.Stack.ObjectTypes.Object:
                    {
                        __mStack[ptr_of_this_method->Value] = instance_of_this_method;
                    }
                    break;
            }
        }
    }
}
