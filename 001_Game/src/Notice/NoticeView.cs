/*
 * Presents the notice panel: a row of tabs taken from the children of Content/ToggleGroup, one
 * picture that doubles as the detail button, and a close button, all forwarding to the bound
 * presenter. SetEvents labels and shows one tab per event and selects a starting tab. SetSprite
 * swaps the picture and hides it when none is given.
 */
using Framework.Core.UI;
using Game.Common.FarmData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Notice
{ 
    public class NoticeView : UIView
    {
        private INoticePresenter presenter;
        private List<Transform> _nodeToggles = new List<Transform>();
        private List<Text> _labelToggles = new List<Text>();
        private UIToggleGroup _toggleGroup;
        private Image _sprite;
        public NoticeView(RectTransform transform) : base(transform)
        {
            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnCloseClick();
                }
            });

            // The same Sprite node is both the clickable detail button and the Image assigned
            // below.
            var btnDetail = this.transform.Find("Content/NodeView/Sprite").GetComponent<Button>();
            btnDetail.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnDetailClick();
                }
            });

            _sprite = this.transform.Find("Content/NodeView/Sprite").GetComponent<Image>();
            var toggleGroup = this.transform.Find("Content/ToggleGroup");
            _toggleGroup = toggleGroup.GetComponent<UIToggleGroup>();
            // Reports the index of the newly active tab, which the presenter uses to index its
            // event list.
            _toggleGroup.OnValueChange = index =>
                {
                    presenter.OnToggleGroupChange(index);
                };
            // Creates one tab per child in hierarchy order, and each child needs a Label child
            // that has a Text.
            for (int i = 0; i < toggleGroup.childCount; i++)
            {
                var toggle = toggleGroup.GetChild(i);
                _nodeToggles.Add(toggle);
                var labelToggle = toggle.Find("Label").GetComponent<Text>();
                _labelToggles.Add(labelToggle);
            }
        }

        public void BindPresenter(INoticePresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetToggleIndex(int index)
        {
            _toggleGroup.SetToggleActive(index);
        }
        public int GetToggleIndex()
        {
            return _toggleGroup.GetActiveToggleIndex();
        }


        public void SetSprite(Sprite sprite)
        {
            // A null sprite hides the image instead of showing an empty one.
            if (sprite != null)
            {
                _sprite.gameObject.SetActive(true);
            }
            else
            {
                _sprite.gameObject.SetActive(false);
            }

            _sprite.sprite = sprite;
        }


        public void SetEvents(List<GameEvent> events)
        {
            int popupIndex = -1;
            // Events beyond the number of tabs get no tab, and tabs beyond the number of events
            // are hidden.
            for (int i = 0; i < _nodeToggles.Count; i++)
            {
                if (events != null && i < events.Count)
                {
                    var eventInfo = events[i];
                    // The first event whose IsPopup equals 1 becomes the starting tab, otherwise
                    // tab 0 is used. For example, IsPopup values of 0, 1, 1 select tab 1.
                    if (eventInfo.IsPopup == 1 && popupIndex == -1)
                    {
                        popupIndex = i;
                    }
                    _nodeToggles[i].gameObject.SetActive(true);
                    _labelToggles[i].text = eventInfo.EventName;
                }
                else
                {
                    _nodeToggles[i].gameObject.SetActive(false);
                }
            }
            if (popupIndex == -1)
            {
                popupIndex = 0;
            }
            _toggleGroup.SetToggleActive(popupIndex);
        }
    }
}
