/*
 * Lets interpreted scripts drive UIToggleGroup. Register redirects SetToggleActive(int) and
 * GetActiveToggleIndex() to SetToggleActive_0 and GetActiveToggleIndex_1. It also binds the
 * OnValueChange field to boxed and stack-based accessors. Through that field a script installs the
 * Action<int> that OnPointerClick calls with the clicked index after SetToggleActive has updated
 * the group.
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
    internal unsafe partial class Framework_Core_UI_UIToggleGroup_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(Framework.Core.UI.UIToggleGroup);

            args = new Type[] { typeof(int) };
            // GetMethod matches by name and an exact int parameter list, and DeclaredOnly keeps
            // the search to UIToggleGroup's own members.
            method = type.GetMethod("SetToggleActive", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetToggleActive_0);

            args = new Type[0];
            method = type.GetMethod("GetActiveToggleIndex", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetActiveToggleIndex_1);

            field = type.GetField("OnValueChange", flags);
            app.RegisterCLRFieldGetter(field, get_OnValueChange_0);
            app.RegisterCLRFieldSetter(field, set_OnValueChange_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnValueChange_0, AssignFromStack_OnValueChange_0);
        }

        static object get_OnValueChange_0(ref object o)
        {
            return ((Framework.Core.UI.UIToggleGroup)o).OnValueChange;
        }

        static StackObject* CopyToStack_OnValueChange_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // The delegate is pushed as is, so the script gets the same Action<int> the component
            // would invoke.
            Action<int> value = ((Framework.Core.UI.UIToggleGroup)o).OnValueChange;
            return ILIntepreter.PushObject(__ret, __mStack, value, false);
        }

        /// <summary>
        /// Storing null clears the handler, which OnPointerClick tolerates because it checks for
        /// null before invoking. A value that is not an Action&lt;int&gt; throws
        /// InvalidCastException.
        /// </summary>
        static void set_OnValueChange_0(ref object o, object v)
        {
            ((Framework.Core.UI.UIToggleGroup)o).OnValueChange = (Action<int>)v;
        }

        static StackObject* AssignFromStack_OnValueChange_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            AppDomain domain = __intp.AppDomain;
            var value = (Action<int>)CLRTypes.CheckCLRTypes(typeof(Action<int>), StackObject.ToObject(ptr_of_this_method, domain, __mStack));
            ((Framework.Core.UI.UIToggleGroup)o).OnValueChange = value;
            return ptr_of_this_method;
        }
    }
}
