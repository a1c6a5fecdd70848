/*
 * Wraps a scene transform for views: BindWidget caches it and its GameObject, then calls the
 * subclass hook OnBind.
 */
using UnityEngine;

namespace Game.Common.UI
{
    public abstract class BaseView
    {
        public Transform transform { get; private set; }
        public GameObject gameObject { get; private set; }

        protected abstract void OnBind();


        /// <summary>
        /// Call this before Show or Hide, which use gameObject; OnBind runs last so it can already
        /// use transform.
        /// </summary>
        public void BindWidget(Transform transform)
        {
            this.transform = transform;
            this.gameObject = this.transform.gameObject;
            OnBind();
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
