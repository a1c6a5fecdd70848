using System.Collections.Generic;
using UnityEngine;

namespace Framework.Core
{
    /// <summary>
    /// Puts view prefabs under the UI root, one instance per location, named after it.
    /// </summary>
    public class ViewManager
    {
        private readonly Dictionary<string, RectTransform> views = new Dictionary<string, RectTransform>();

        public static ViewManager Instance
        {
            get { return Manager<ViewManager>.Instance; }
        }

        /// <summary>
        /// Loads the prefab named fileName (the location when null) and places a copy under the UI
        /// root; a location already loaded returns its instance.
        /// </summary>
        public RectTransform LoadViewEntity(string location, string fileName = null)
        {
            RectTransform view;
            if (views.TryGetValue(location, out view) && view != null)
            {
                return view;
            }
            GameObject prefab = Manager<ResManager>.Instance.Load<GameObject>(fileName ?? location);
            if (prefab == null)
            {
                Debug.LogError("View not found: " + location);
                return null;
            }
            GameObject entity = UnityEngine.Object.Instantiate(prefab);
            entity.name = location;
            view = entity.transform as RectTransform;
            if (FrameworkEngine.Instance != null)
            {
                view.SetParent(FrameworkEngine.Instance.UIRoot, false);
            }
            views[location] = view;
            return view;
        }

        public void UnloadViewEntity(string location, string fileName = null)
        {
            RectTransform view;
            if (!views.TryGetValue(location, out view))
            {
                return;
            }
            views.Remove(location);
            if (view != null)
            {
                UnityEngine.Object.Destroy(view.gameObject);
            }
        }
    }
}
