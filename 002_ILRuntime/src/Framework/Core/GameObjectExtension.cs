using UnityEngine;

namespace Framework.Core
{
    public static class GameObjectExtension
    {
        /// <summary>
        /// Sets the active state only when it differs, so an unchanged object gets no
        /// OnEnable/OnDisable.
        /// </summary>
        public static void SetActiveEx(this GameObject go, bool active)
        {
            if (go.activeSelf != active)
            {
                go.SetActive(active);
            }
        }
    }
}
