using UnityEngine;

namespace Game.Common.UI
{
    /// <summary>
    /// One row of a list view. The adapter calls Init with the row's instance; the list views set
    /// index and show or hide recycled rows.
    /// </summary>
    public abstract class UIListElement
    {
        public int index { get; set; }

        public Transform transform { get; private set; }

        public RectTransform rectTransform { get; private set; }

        public GameObject gameObject { get; private set; }

        protected abstract void OnBind();

        public void Init(RectTransform transform)
        {
            this.transform = transform;
            this.rectTransform = transform;
            this.gameObject = transform.gameObject;
            // OnBind runs after the properties are set, so subclasses can use them there.
            OnBind();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
