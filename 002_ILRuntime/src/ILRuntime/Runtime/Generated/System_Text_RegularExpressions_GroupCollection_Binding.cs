/*
 * Registers a redirection for the GroupCollection indexer that takes an int, so an index lookup
 * such as groups[1] from script is handed to get_Item_0. The lookup names the getter get_Item with
 * a single Int32 parameter, which leaves the string-keyed indexer unmatched.
 */
namespace ILRuntime.Runtime.Generated
{
    using System;
    
    internal partial class System_Text_RegularExpressions_GroupCollection_Binding
    {
        static ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate
            itemRedirection;

        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static;
            System.Reflection.MethodBase method;
            System.Type[] args;
            Type type = typeof(System.Text.RegularExpressions.GroupCollection);
            args = new Type[]{typeof(System.Int32)};
            method = type.GetMethod("get_Item", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Item_0);
        }



    }
}
