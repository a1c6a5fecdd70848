/*
 * Lists the entered animals in a grid with a cancel button per row, passing each cancel to the
 * presenter, which sends the request and updates the shared list. MatchListAdapter reads rows from
 * the presenter's list by index.
 */
using Framework.Core.MonoBehaviourAdapter;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Game.Common;
using Game.Common.FarmData;
using Framework.Core;

namespace Game.Arena {
    public class ArenaMatchView : UIView {
        //UI
        private UIGridListView<MatchListItem> _listWidgetMatch;
        
        private MatchListAdapter matchListAdapter;
        /// <summary>
        /// Closing only hides the view.
        /// </summary>
        public ArenaMatchView(RectTransform transform) : base(transform) {
            var btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() => {
                OnCloseClick();
            });

            var listTransform = transform.Find("Content/ScrollView");
            var listWidgetAdapter = listTransform.gameObject.AddComponent<MonoBehaviourAdapter>();
            _listWidgetMatch = new UIGridListView<MatchListItem>();
            matchListAdapter = new MatchListAdapter();
            _listWidgetMatch.InitMonoAdapter(listWidgetAdapter);
            _listWidgetMatch.SetListAdapter(matchListAdapter);
        }
        
        /// <summary>
        /// Only the adapter keeps the presenter, since cancel buttons are the view's only callback.
        /// </summary>
        public void BindPresenter(IArenaPresenter presenter)
        {
            matchListAdapter.bindPresenter(presenter);
        }

        /// <summary>
        /// Stores the caller's list reference, so additions or removals made by the presenter
        /// appear on the next RefreshList.
        /// </summary>
        public void SetListData(List<LiveStock> liveStocks)
        {
            matchListAdapter.InitData(liveStocks);
            _listWidgetMatch.Refresh();
        }
        
        public void RefreshList()
        {
            _listWidgetMatch.Refresh();
        }

        private void OnCloseClick()
        {
            Hide();
        }
    }

    
    
    
    public class MatchListAdapter : IUIListAdapter<MatchListItem>
    {
        IArenaPresenter presenter;
        private List<LiveStock> liveStocks;

        public MatchListAdapter()
        {
        }

        public void bindPresenter(IArenaPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void InitData(List<LiveStock> liveStocks)
        {
            this.liveStocks = liveStocks;
        }

        /// <summary>
        /// With no list set, the grid is empty.
        /// </summary>
        public int GetElementCount()
        {
            if (liveStocks == null)
            {
                return 0;
            }
            return liveStocks.Count;
        }

        /// <summary>
        /// The cancel handler is attached once when the element is bound and reads the element's
        /// index at click time.
        /// </summary>
        public MatchListItem OnElementBind(RectTransform transform)
        {
            var listElement = new MatchListItem();
            listElement.Init(transform);

            listElement.btnCancel.onClick.AddListener(() =>
            {
                onCancelClick(listElement);
            });
            
            return listElement;
        }

        public void OnElementRepaint(int index, MatchListItem element)
        {

        }

        public void OnElementUpdate(int index, MatchListItem element)
        {
            var cancelListItem = element as MatchListItem;
            var stock = liveStocks[index];
            cancelListItem.updateData(stock);
        }

        /// <summary>
        /// Passes the stock at the tapped row. The adapter removes nothing itself, so the row stays
        /// until the presenter's cancel succeeds and refreshes the list.
        /// </summary>
        void onCancelClick(MatchListItem element)
        {
            var index = element.index;

            presenter.OnFightAnimalCancel(liveStocks[index]);
        }
    }
}
