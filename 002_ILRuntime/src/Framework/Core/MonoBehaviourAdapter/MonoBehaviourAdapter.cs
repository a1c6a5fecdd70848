using System;
using UnityEngine;

namespace Framework.Core.MonoBehaviourAdapter
{
    /// <summary>
    /// Hands Unity's messages on to plain objects through its Action fields. IsAwake and IsStart
    /// say whether Awake and Start have already run, for callbacks attached late.
    /// </summary>
    public class MonoBehaviourAdapter : MonoBehaviour
    {
        public Action awake;
        public Action start;
        public Action update;
        public Action lateUpdate;
        public Action onDestroy;

        public bool IsAwake { get; private set; }
        public bool IsStart { get; private set; }

        private void Awake()
        {
            IsAwake = true;
            if (awake != null)
            {
                awake();
            }
        }

        private void Start()
        {
            IsStart = true;
            if (start != null)
            {
                start();
            }
        }

        private void Update()
        {
            if (update != null)
            {
                update();
            }
        }

        private void LateUpdate()
        {
            if (lateUpdate != null)
            {
                lateUpdate();
            }
        }

        private void OnDestroy()
        {
            if (onDestroy != null)
            {
                onDestroy();
            }
        }
    }
}
