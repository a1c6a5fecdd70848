/*
 * Scrollable introduction panel with a close button and up/down arrow hints. On each drag, the
 * content's vertical local position is compared with bounds of plus and minus half its height. An
 * arrow is shown only when there is more than _excursion units to go in its direction.
 */
using Game.Common.UI;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Framework.Core.MonoBehaviourAdapter;

namespace Game.Introdution
{
    public class IntrodutionView : UIView
    {
        private GameObject _downObj;
        private GameObject _upObj;

        private Transform _content;

        /// <summary>
        /// Margin in local units from either end; inside it, the arrow for that end is hidden.
        /// </summary>
        private float _excursion = 450;
        private float _starPosY;
        private float _endPosY;

        public Action OnCloseClick;

        public IntrodutionView(RectTransform transform) : base(transform)
        {
            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() => {
                if (OnCloseClick != null)
                {
                    OnCloseClick();
                }
            });
            _downObj = this.transform.Find("Content/Bg/Down").gameObject;
            _upObj = this.transform.Find("Content/Bg/Up").gameObject;

            _upObj.SetActive(false);

            _content = this.transform.Find("Content/Scroll View/Viewport/Content");

            var heght = (_content.transform as RectTransform).rect.height;
            // Starts the content at -height/2, the same value stored in _starPosY, which is why
            // the up arrow is hidden above.
            _content.localPosition = new Vector3(0, -heght / 2, 0);

            PointerDragAdapter pointerDragAdapter = this.transform.Find("Content/Scroll View/").gameObject.AddComponent<PointerDragAdapter>();
            pointerDragAdapter.onDrag = (PointerEventData eventData) => {
                CheckAndShowArrow();
            };

            _endPosY = (_content.transform as RectTransform).rect.height / 2;
            _starPosY = -_endPosY;
        }

        private void CheckAndShowArrow()
        {
            // Example with height 2000: the bounds are -1000 and 1000, so y = 0 shows both arrows,
            // y = -800 (below -550) shows only Down, and y = 800 shows only Up. At exactly -550 or
            // 550 no branch matches and the arrows stay as they were. The check runs only on drag
            // events.
            if (_content.localPosition.y > _starPosY + _excursion && _content.localPosition.y < _endPosY - _excursion)
            {
                _downObj.SetActive(true);
                _upObj.SetActive(true);
            }
            else if(_content.localPosition.y < _starPosY + _excursion)
            {
                _upObj.SetActive(false);
                _downObj.SetActive(true);
            }
            else if (_content.localPosition.y > _endPosY - _excursion)
            {
                _upObj.SetActive(true);
                _downObj.SetActive(false);
            }
        }
    }
}
