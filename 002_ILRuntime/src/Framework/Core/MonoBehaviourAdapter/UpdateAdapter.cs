using System;
using UnityEngine;

namespace Framework.Core.MonoBehaviourAdapter
{
    /// <summary>
    /// Hands Unity's Update on to a plain object.
    /// </summary>
    public class UpdateAdapter : MonoBehaviour
    {
        public Action update;

        private void Update()
        {
            if (update != null)
            {
                update();
            }
        }
    }
}
