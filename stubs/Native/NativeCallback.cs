// Stand-in helper for the phone SDK wrappers: delivers an SDK's answer on the next frame.
using System;
using UnityEngine;

namespace Framework.Native
{
    internal sealed class NativeCallback : MonoBehaviour
    {
        private Action action;

        public static void Later(Action action)
        {
            new GameObject("NativeCallback").AddComponent<NativeCallback>().action = action;
        }

        private void Update()
        {
            Action run = action;
            action = null;
            Destroy(gameObject);
            if (run != null)
            {
                run();
            }
        }
    }
}
