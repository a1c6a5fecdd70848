/*
 * Binds the GroupCollection indexer by group number so scripts can fetch a regex group from a host
 * match. The number at the stack top is read and freed first, then the collection below it. The
 * returned Group is written into the collection's old slot, so two argument slots become one
 * result.
 */
namespace ILRuntime.Runtime.Generated
{
    using System;
    using System.Collections.Generic;
    using ILRuntime.CLR.Utils;

    internal partial class System_Text_RegularExpressions_GroupCollection_Binding
    {
        static unsafe ILRuntime.Runtime.Stack.StackObject* get_Item_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.Int32 @groupnum = (System.Int32)typeof(System.Int32).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            System.Text.RegularExpressions.GroupCollection instance_of_this_method = (System.Text.RegularExpressions.GroupCollection)typeof(System.Text.RegularExpressions.GroupCollection).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            // In .NET, number 0 is the whole match, and a number with no such group yields a Group
            // whose Success is false rather than throwing.
            var result_of_this_method = instance_of_this_method[@groupnum];

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
