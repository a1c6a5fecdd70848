/*
 * Redirects interpreted calls to UIToggle.SetActive(bool) to the SetActive_0 handler. The method
 * is found by name and an exact bool parameter among UIToggle's own public members.
 */
using System;
using System.Reflection;
using ILRuntime.Runtime.Enviorment;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe partial class Framework_Core_UI_UIToggle_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(Framework.Core.UI.UIToggle);

            args = new Type[] { typeof(bool) };
            method = type.GetMethod("SetActive", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetActive_0);
        }
    }
}
