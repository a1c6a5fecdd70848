/*
 * Exposes VersionFileInfo.fileName to interpreted scripts. Register binds the field to a boxed
 * getter and setter, and to a pair that copies it to or assigns it from an interpreter stack slot.
 * No constructor or method is redirected here.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
using CLRTypes = ILRuntime.CLR.Utils.Extensions;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe class Framework_Core_VersionFileInfo_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            FieldInfo field;
            Type type = typeof(Framework.Core.VersionFileInfo);

            // GetField with DeclaredOnly finds fileName because it is a public instance field
            // declared on VersionFileInfo itself.
            field = type.GetField("fileName", flags);
            app.RegisterCLRFieldGetter(field, get_fileName_0);
            app.RegisterCLRFieldSetter(field, set_fileName_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_fileName_0, AssignFromStack_fileName_0);
        }

        static object get_fileName_0(ref object o)
        {
            return ((Framework.Core.VersionFileInfo)o).fileName;
        }

        /// <summary>
        /// Pushes the string, null included, into the slot at __ret for the script to read.
        /// </summary>
        static StackObject* CopyToStack_fileName_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            string value = ((Framework.Core.VersionFileInfo)o).fileName;
            return ILIntepreter.PushObject(__ret, __mStack, value, false);
        }

        /// <summary>
        /// The value must be a string or null; any other object throws InvalidCastException.
        /// </summary>
        static void set_fileName_0(ref object o, object v)
        {
            ((Framework.Core.VersionFileInfo)o).fileName = (string)v;
        }

        static StackObject* AssignFromStack_fileName_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            AppDomain domain = __intp.AppDomain;
            string value = (string)CLRTypes.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr_of_this_method, domain, __mStack));
            ((Framework.Core.VersionFileInfo)o).fileName = value;
            return ptr_of_this_method;
        }
    }
}
