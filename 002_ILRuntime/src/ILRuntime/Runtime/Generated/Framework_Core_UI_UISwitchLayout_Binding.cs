/*
 * Redirects interpreted writes to UISwitchLayout.activeIndex to the set_activeIndex_0 handler.
 */
using System;
using System.Reflection;
using ILRuntime.Runtime.Enviorment;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe partial class Framework_Core_UI_UISwitchLayout_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(Framework.Core.UI.UISwitchLayout);

            args = new Type[] { typeof(int) };
            // set_activeIndex is the compiler's name for the property setter, so the lookup asks
            // for that name with one int parameter.
            method = type.GetMethod("set_activeIndex", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_activeIndex_0);
        }
    }
}
