/*
 * Shows the feeding popup: a toggle group picks the feed type and a horizontal list shows the feed
 * items through FeedListAdapter. A toggle change refreshes the list so the cells read the new type
 * back through the presenter. UpdatePosition places the popup content near a given point and keeps
 * it inside the popup's bounds. Closing hides the view and notifies the presenter.
 */
using System.Collections.Generic;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Framework.Core.UI;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Ranch
{
    public class FeedView : BaseView
    {
        public Transform spriteRoot;
        public RectTransform nodeRoot;
        private UIToggleGroup _toggleGroupWapper;
        private UIHorizontalListView<FeedListItem> _listWidgetFeed;
        private IRanchPresenter presenter;
        private FeedListAdapter _feedListAdpater;

        protected override void OnBind()
        {
            nodeRoot = transform.Find("Root") as RectTransform;
            _toggleGroupWapper = transform.Find("Root/ToggleGroup").GetComponent<UIToggleGroup>();
            _toggleGroupWapper.OnValueChange = OnToggleGroupChange;
            // The adapter is added at runtime, unlike the crop panel, so the scroll view prefab
            // needs no adapter of its own.
            var monoAdapter = transform.Find("Root/ScrollView").gameObject
                .AddComponent<MonoBehaviourAdapter>();
            _listWidgetFeed = new UIHorizontalListView<FeedListItem>();
            _listWidgetFeed.InitMonoAdapter(monoAdapter);
            _feedListAdpater = new FeedListAdapter();
            _listWidgetFeed.SetListAdapter(_feedListAdpater);
            Button btnClose = transform.Find("BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(OnCloseClick);
        }

        public void SetPresenter(IRanchPresenter presenter)
        {
            this.presenter = presenter;
            _feedListAdpater.SetPresenter(presenter);
        }

        /// <summary>
        /// The index is ignored; the cells get the active toggle through the presenter's
        /// GetFeedType.
        /// </summary>
        private void OnToggleGroupChange(int index)
        {
            _listWidgetFeed.Refresh();
        }

        private void OnCloseClick()
        {
            gameObject.SetActive(false);
            presenter.OnAnimalFeedCloseClick();
        }

        public void SetToggleGroupIndex(int index)
        {
            _toggleGroupWapper.SetToggleActive(index);
        }

        public int GetFeedType()
        {
            return _toggleGroupWapper.GetActiveToggleIndex();
        }

        /// <summary>
        /// Offsets the point 11 units to the left and half the content height plus 50 upward, then
        /// clamps it so the content stays inside the popup. With a popup 1000 wide and content 300
        /// wide, x is clamped to between -350 and 350.
        /// </summary>
        public void UpdatePosition(Vector3 position)
        {
            var offset = new Vector3(-11, nodeRoot.rect.height * 0.5f + 50);
            Vector3 resultPosition = position + offset;
            
            var transformPopup = transform as RectTransform;
            
            var goLeft = -transformPopup.rect.width * 0.5f + nodeRoot.rect.width * 0.5f;
            var goRight = transformPopup.rect.width * 0.5f - nodeRoot.rect.width * 0.5f;
            var goUp = -transformPopup.rect.height * 0.5f + nodeRoot.rect.height * 0.5f;
            var goDown = transformPopup.rect.height * 0.5f - nodeRoot.rect.height * 0.5f;

            resultPosition.x = Mathf.Max(goLeft, resultPosition.x);
            resultPosition.x = Mathf.Min(goRight, resultPosition.x);
            resultPosition.y = Mathf.Max(goUp, resultPosition.y);
            resultPosition.y = Mathf.Min(goDown, resultPosition.y);

            nodeRoot.localPosition = resultPosition;
        }

        public void SetData(List<Item> data)
        {
            _feedListAdpater.SetData(data);
            _listWidgetFeed.Refresh();
        }

        /// <summary>
        /// Guarded, so a call before OnBind has built the list does nothing.
        /// </summary>
        public void RefreshList()
        {
            if (_listWidgetFeed != null)
            {
                _listWidgetFeed.Refresh();
            }
        }
    }
}
