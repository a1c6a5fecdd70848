using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Core
{
    /// <summary>
    /// The start MonoBehaviour of the first scene. It makes the UI root and the managers, then
    /// starts the hot-update assembly.
    /// </summary>
    public class FrameworkEngine : MonoBehaviour
    {
        public static FrameworkEngine Instance { get; private set; }

        /// <summary>
        /// The child "UIRoot" under which views are placed.
        /// </summary>
        public RectTransform UIRoot { get; private set; }

        private readonly Queue<Action> mainActions = new Queue<Action>();

        /// <summary>
        /// Queues action to run on the main thread in the next Update; callable from any thread.
        /// </summary>
        public void RunOnMain(Action action)
        {
            lock (mainActions)
            {
                mainActions.Enqueue(action);
            }
        }

        private void Awake()
        {
            Instance = this;
            UIRoot = new GameObject("UIRoot").AddComponent<RectTransform>();
            UIRoot.SetParent(transform, false);

            _ = Manager<ResManager>.Instance;
            _ = Manager<ViewManager>.Instance;
            _ = Manager<ModuleManager>.Instance;
            _ = Manager<UpdateManager>.Instance;
            _ = Manager<CoroutineManager>.Instance;
            _ = Manager<AudioManager>.Instance;
        }

        private void Start()
        {
            Manager<HotfixManager>.Instance.Start();
        }

        private void Update()
        {
            while (true)
            {
                Action action;
                lock (mainActions)
                {
                    if (mainActions.Count == 0)
                    {
                        break;
                    }
                    action = mainActions.Dequeue();
                }
                if (action != null)
                {
                    action();
                }
            }
        }
    }
}
