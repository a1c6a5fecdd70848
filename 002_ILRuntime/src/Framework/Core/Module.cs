using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Core
{
    /// <summary>
    /// Base of the game's presenters. ModuleManager finds a subclass by name and drives its
    /// lifecycle: OnLoad once, OnOpen/OnClose any number of times, OnUnload once.
    /// </summary>
    public abstract class Module
    {
        private readonly List<IEnumerator> delays = new List<IEnumerator>();

        public virtual void OnLoad(Bundle bundle)
        {
        }

        public virtual void OnOpen(Bundle bundle)
        {
        }

        public virtual void OnClose(Bundle bundle)
        {
        }

        public virtual void OnUnload(Bundle bundle)
        {
        }

        public static void OpenModule(string name, Bundle bundle = null)
        {
            Manager<ModuleManager>.Instance.OpenModule(name, bundle);
        }

        public static void CloseModule(string name, Bundle bundle = null)
        {
            Manager<ModuleManager>.Instance.CloseModule(name, bundle);
        }

        public static void LoadModule(string name, Bundle bundle = null)
        {
            Manager<ModuleManager>.Instance.LoadModule(name, bundle);
        }

        public static void UnLoadModule(string name, Bundle bundle = null)
        {
            Manager<ModuleManager>.Instance.UnLoadModule(name, bundle);
        }

        public static void OpenModuleAsync(string name, Bundle bundle = null)
        {
            Manager<ModuleManager>.Instance.OpenModuleAsync(name, bundle);
        }

        /// <summary>
        /// Modules are plain objects, so their coroutines run on the CoroutineManager.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Manager<CoroutineManager>.Instance.StartCoroutine(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null)
            {
                Manager<CoroutineManager>.Instance.StopCoroutine(routine);
            }
        }

        /// <summary>
        /// Runs action once after seconds of game time, unless ClearAllDelay comes first.
        /// </summary>
        public void PostDelay(Action action, float seconds)
        {
            IEnumerator routine = null;
            routine = Delay(action, seconds, () => delays.Remove(routine));
            delays.Add(routine);
            StartCoroutine(routine);
        }

        public void ClearAllDelay()
        {
            foreach (IEnumerator routine in delays)
            {
                StopCoroutine(routine);
            }
            delays.Clear();
        }

        private static IEnumerator Delay(Action action, float seconds, Action done)
        {
            yield return new WaitForSeconds(seconds);
            done();
            action();
        }
    }
}
