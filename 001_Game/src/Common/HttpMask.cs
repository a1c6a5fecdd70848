/*
 * Transparent full-screen blocker placed above the UI view root. Its Image has alpha 0 but still
 * catches raycasts, so it stops input while it is active. PostData brackets each masked request
 * with OnRequestStart and OnRequestEnd. Destroying the object clears the static instance, so the
 * next access builds a new one.
 */
using Framework.Core;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Common
{
    public class HttpMask : MonoAdapterObject
    {
        private static HttpMask instance;

        public RectTransform rectTransform;

        private int _requestCount;

        public static HttpMask Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(HttpMask).Name);
                    RectTransform rect = go.AddComponent<RectTransform>();

                    instance = new HttpMask();
                    instance.Init(rect);
                }

                return instance;
            }
        }

        public override void OnInit()
        {   
            // 必须设置
            rectTransform = transform as RectTransform;
            rectTransform.transform.SetParent(MonoAdapterManager<UIManager>.Instance.viewRoot.parent);
            rectTransform.localScale = Vector3.one;
            rectTransform.localPosition = Vector3.zero;
            rectTransform.transform.SetAsLastSibling();
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.sizeDelta = Vector2.zero;

            rectTransform.gameObject.AddComponent<CanvasRenderer>();

            // OnInit reads instance.gameObject, so instance must already be set whenever OnInit
            // runs.
            Image image = instance.gameObject.AddComponent<Image>();
            image.color = new Color(0, 0, 0, 0);

            _adapter.onDestroy = OnDestroy;
        }

        public void OnRequestStart()
        {
            // With two overlapping requests the count reaches 2. The first OnRequestEnd drops it
            // to 1 and leaves the mask up, and the second drops it to 0 and hides it.
            _requestCount++;
            this.gameObject.SetActive(true);
        }

        public void OnRequestEnd()
        {
            _requestCount--;

            if (_requestCount == 0)
            {
                this.gameObject.SetActive(false);
            }
            else if (_requestCount < 0)
            {
                _requestCount = 0;
                this.gameObject.SetActive(false);

                Debug.LogWarning("maskRefCount < 0, must some where wrong");
            }
        }

        public void Reset()
        {
            _requestCount = 0;
            this.gameObject.SetActive(false);
        }
        
        private void OnDestroy()
        {
            instance = null;
        }
    }
}
