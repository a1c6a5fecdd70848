using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Core
{
    /// <summary>
    /// Loads, opens, closes and unloads modules by name. Module N is the hot-update assembly's
    /// Module subclass named N, else N + "Module".
    /// </summary>
    public class ModuleManager
    {
        /// <summary>
        /// Raised before and after the load step of opening a module that is not open, so a
        /// loading screen can cover the switch.
        /// </summary>
        public System.Action OnSceneModuleLoadStart;
        public System.Action OnSceneModuleLoadEnd;

        private readonly Dictionary<string, Module> loadedModules = new Dictionary<string, Module>();
        private readonly HashSet<string> openModules = new HashSet<string>();

        public static ModuleManager Instance
        {
            get { return Manager<ModuleManager>.Instance; }
        }

        /// <summary>
        /// Runs OnLoad once per module; loading a loaded module does nothing.
        /// </summary>
        public void LoadModule(string name, Bundle bundle = null)
        {
            if (loadedModules.ContainsKey(name))
            {
                return;
            }
            Module module = CreateModule(name);
            if (module == null)
            {
                Debug.LogError("Module not found: " + name);
                return;
            }
            // Registered before OnLoad, so a module that opens itself while loading is not loaded
            // twice.
            loadedModules[name] = module;
            module.OnLoad(bundle);
        }

        /// <summary>
        /// Loads the module if needed, then runs its OnOpen, also when it is open already.
        /// </summary>
        public void OpenModule(string name, Bundle bundle = null)
        {
            if (!openModules.Contains(name))
            {
                if (OnSceneModuleLoadStart != null)
                {
                    OnSceneModuleLoadStart();
                }
                LoadModule(name, bundle);
                if (OnSceneModuleLoadEnd != null)
                {
                    OnSceneModuleLoadEnd();
                }
            }
            Open(name, bundle);
        }

        /// <summary>
        /// As OpenModule, but the load waits a frame after OnSceneModuleLoadStart, so the loading
        /// screen is drawn first.
        /// </summary>
        public void OpenModuleAsync(string name, Bundle bundle = null)
        {
            Manager<CoroutineManager>.Instance.StartCoroutine(OpenAsync(name, bundle));
        }

        public void CloseModule(string name, Bundle bundle = null)
        {
            Module module;
            if (openModules.Remove(name) && loadedModules.TryGetValue(name, out module))
            {
                module.OnClose(bundle);
            }
        }

        /// <summary>
        /// Closes the module first if it is open, then runs OnUnload and forgets it.
        /// </summary>
        public void UnLoadModule(string name, Bundle bundle = null)
        {
            Module module;
            if (!loadedModules.TryGetValue(name, out module))
            {
                return;
            }
            CloseModule(name, bundle);
            loadedModules.Remove(name);
            module.OnUnload(bundle);
        }

        public bool IsModuleOpen(string name)
        {
            return openModules.Contains(name);
        }

        private IEnumerator OpenAsync(string name, Bundle bundle)
        {
            if (!openModules.Contains(name))
            {
                if (OnSceneModuleLoadStart != null)
                {
                    OnSceneModuleLoadStart();
                }
                yield return null;
                LoadModule(name, bundle);
                if (OnSceneModuleLoadEnd != null)
                {
                    OnSceneModuleLoadEnd();
                }
            }
            Open(name, bundle);
        }

        private void Open(string name, Bundle bundle)
        {
            Module module;
            if (!loadedModules.TryGetValue(name, out module))
            {
                return;
            }
            openModules.Add(name);
            module.OnOpen(bundle);
        }

        private Module CreateModule(string name)
        {
            ILRuntime.Runtime.Enviorment.AppDomain appDomain = Manager<HotfixManager>.Instance.AppDomain;
            if (appDomain == null)
            {
                return null;
            }
            Type found = null;
            foreach (ILRuntime.CLR.TypeSystem.IType type in appDomain.LoadedTypes.Values)
            {
                Type reflectionType = type.ReflectionType;
                if (reflectionType == null || reflectionType.IsAbstract || !typeof(Module).IsAssignableFrom(reflectionType))
                {
                    continue;
                }
                if (reflectionType.Name == name)
                {
                    found = reflectionType;
                    break;
                }
                if (reflectionType.Name == name + "Module")
                {
                    found = reflectionType;
                }
            }
            if (found == null)
            {
                return null;
            }
            return appDomain.Instantiate<Module>(found.FullName);
        }
    }
}
