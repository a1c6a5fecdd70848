/*
 * Exposes ResourcesHolder<GameObject> to interpreted scripts without reflection. Register binds
 * the asset field to four accessors and redirects the parameterless constructor to Ctor_0. The
 * boxed getter and setter work on plain object values. CopyToStack and AssignFromStack move the
 * value between the field and an interpreter stack slot. Only the GameObject closing is bound
 * here.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
using CLRTypes = ILRuntime.CLR.Utils.Extensions;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe class Framework_Core_ResourcesHolder_1_GameObject_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(Framework.Core.ResourcesHolder<UnityEngine.GameObject>);

            field = type.GetField("asset", flags);
            app.RegisterCLRFieldGetter(field, get_asset_0);
            app.RegisterCLRFieldSetter(field, set_asset_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_asset_0, AssignFromStack_asset_0);

            args = new Type[0];
            // Public, Instance and DeclaredOnly find the implicit public parameterless constructor
            // that C# gives the class.
            method = type.GetConstructor(flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }

        static object get_asset_0(ref object o)
        {
            return ((Framework.Core.ResourcesHolder<UnityEngine.GameObject>)o).asset;
        }

        static StackObject* CopyToStack_asset_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var value = ((Framework.Core.ResourcesHolder<UnityEngine.GameObject>)o).asset;
            return ILIntepreter.PushObject(__ret, __mStack, value, false);
        }

        /// <summary>
        /// A value that is not a GameObject throws InvalidCastException here; null clears the
        /// field.
        /// </summary>
        static void set_asset_0(ref object o, object v)
        {
            ((Framework.Core.ResourcesHolder<UnityEngine.GameObject>)o).asset = (UnityEngine.GameObject)v;
        }

        static StackObject* AssignFromStack_asset_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            AppDomain domain = __intp.AppDomain;
            var value = (UnityEngine.GameObject)CLRTypes.CheckCLRTypes(typeof(UnityEngine.GameObject), StackObject.ToObject(ptr_of_this_method, domain, __mStack));
            ((Framework.Core.ResourcesHolder<UnityEngine.GameObject>)o).asset = value;
            return ptr_of_this_method;
        }

        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // The constructor takes no arguments, so ret is __esp itself and the new holder is
            // pushed at the current top.
            StackObject* ret = ILIntepreter.Minus(__esp, 0);
            var result = new Framework.Core.ResourcesHolder<UnityEngine.GameObject>();
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }
    }
}
