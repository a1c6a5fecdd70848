/*
 * Binds the host NotifyData<bool> so interpreted code can use it without reflection. Register
 * hooks the Value property's setter and getter to their redirection handlers and registers four
 * accessors for the OnDataChange field. It also registers a memberwise-clone hook and a factory
 * for default instances. The field accessors come in two pairs: a getter and setter that work on
 * plain objects, and a copy-to-stack and assign-from-stack pair that work directly on interpreter
 * stack slots.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class Framework_Data_NotifyData_1_Boolean_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = System.Reflection.BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::Framework.Data.NotifyData<System.Boolean>);
            args = new Type[]{typeof(System.Boolean)};
            // The setter is looked up with exactly one Boolean parameter and the getter with an
            // empty list, so each redirection is tied to that one signature.
            method = type.GetMethod("set_Value", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_Value_0);
            args = new Type[]{};
            method = type.GetMethod("get_Value", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Value_1);

            // GetField uses the same flags as the method lookups, so OnDataChange is found whether
            // it is public or not.
            field = type.GetField("OnDataChange", flag);
            app.RegisterCLRFieldGetter(field, get_OnDataChange_0);
            app.RegisterCLRFieldSetter(field, set_OnDataChange_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnDataChange_0, AssignFromStack_OnDataChange_0);
            app.RegisterCLRMemberwiseClone(type, PerformMemberwiseClone);

            app.RegisterCLRCreateDefaultInstance(type, () => new global::Framework.Data.NotifyData<System.Boolean>());
        }


        static object get_OnDataChange_0(ref object o)
        {
            return ((global::Framework.Data.NotifyData<System.Boolean>)o).OnDataChange;
        }

        static StackObject* CopyToStack_OnDataChange_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::Framework.Data.NotifyData<System.Boolean>)o).OnDataChange;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_OnDataChange_0(ref object o, object v)
        {
            var tmp = (global::Framework.Data.NotifyData<System.Boolean>)o;
            tmp.OnDataChange = ((System.Action<System.Boolean>)v);
            // Writing tmp back through the ref parameter lets the caller see the updated instance
            // even if the cast produced a copy.
            o = tmp;
        }

        static StackObject* AssignFromStack_OnDataChange_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            global::ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Action<System.Boolean> @OnDataChange = (System.Action<System.Boolean>)typeof(System.Action<System.Boolean>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            var tmp = (global::Framework.Data.NotifyData<System.Boolean>)o;
            tmp.OnDataChange = @OnDataChange;
            o = tmp;
            // The slot pointer is returned unchanged; this method only reads the Action<bool> from
            // it and stores it in the field.
            return ptr_of_this_method;
        }

        static object PerformMemberwiseClone(ref object o)
        {
            var dup = new global::Framework.Data.NotifyData<System.Boolean>();
            dup = (global::Framework.Data.NotifyData<System.Boolean>)o;
            return dup;
        }



    }
}
