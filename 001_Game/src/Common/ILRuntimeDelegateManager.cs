/*
 * Captures the hotfix AppDomain in OnInit by reading HotfixManager's private m_appDomain field
 * through reflection. AddDelegate then registers ILRuntime delegate adapters for Func<Exception,
 * Task> and Action<Task>, so it depends on OnInit having run first.
 */
using ILRuntime.Runtime.Enviorment;
using System;
using System.Reflection;
using System.Threading.Tasks;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace Game.Common
{
    public class ILRuntimeDelegateManager : MonoAdapterManager<ILRuntimeDelegateManager>
    {
        AppDomain appDomain;
        public ILRuntimeDelegateManager()
        {
        }

        public override void OnInit()
        {
            FieldInfo field = Framework.Core.Manager<Framework.Core.HotfixManager>.Instance.GetType().GetField("m_appDomain", BindingFlags.Instance | BindingFlags.NonPublic);
            appDomain = field.GetValue(Framework.Core.Manager<Framework.Core.HotfixManager>.Instance) as AppDomain;
        }

        protected override void OnDestroy()
        {
        }

        public void AddDelegate()
        {
            // When no domain was captured, nothing is registered.
            if (appDomain != null)
            {
                appDomain.DelegateManager.RegisterFunctionDelegate<Exception, Task>();
                appDomain.DelegateManager.RegisterMethodDelegate<Task>();
            }
        }
    }
}
