/*
 * Presenter for a paged list of adventure rooms, with four rooms to a page. When the module opens,
 * it shows the view and starts a coroutine that refetches the current page every `_updateInterval`
 * seconds. The coin range for each fetch is read from the view's min and max fields. Page-turn
 * responses are applied only if they bring rooms, and poll responses only if the page has not
 * changed since the request. Searching by room ID fetches a single room, checks it, and opens the
 * IslandCreate module with a "join" bundle.
 */
using DG.Tweening;
using DG.Tweening.Core;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Framework.Data;
using Game.Common;
using Game.Common.FarmData;
using Game.Common.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.IslandRoomList
{
    public class IslandRoomListModule : Module, IIslandRoomListPresenter
    {
        private IslandRoomListView _view;
        private int _pageIndex;
        /// <summary>
        /// Four slots, one per row of the page. The view's adapter keeps this same list object, so
        /// changing the slots in place and calling `RefreshList` is enough to redraw the rows.
        /// </summary>
        private List<AdventureRoom> _currentPageRoomInfos;
        /// <summary>
        /// While true, the polling loop sends no requests. Clearing the room ID field or changing
        /// the coin range sets it back to false.
        /// </summary>
        private bool _isRoomIdSearch;

        /// <summary>
        /// Seconds between polls of the current page.
        /// </summary>
        private int _updateInterval;
        /// <summary>
        /// Kept so `OnClose` stops the same iterator that `OnOpen` started.
        /// </summary>
        private IEnumerator _updateListRoutine;
        public IslandRoomListModule()
        {
            _pageIndex = 1;
            // Four nulls to match `PageSize` 4. A null slot makes its row show the empty
            // placeholder.
            _currentPageRoomInfos = new List<AdventureRoom>{null,null,null,null};
            _updateInterval = 5;
        }
        public override void OnLoad(Bundle bundle)
        {
            var rectTransform = ViewManager.Instance.LoadViewEntity(ViewName.IslandRoomListView);
            _view = new IslandRoomListView(rectTransform);
            _view.SetPresenter(this);
        }
        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity(ViewName.IslandRoomListView);
        }

        public override void OnOpen(Bundle bundle)
        {
            _view.Show();
            _view.HideCostList();
            _view.SetRoomList(_currentPageRoomInfos);
            // Every open starts at page 1 with the left button hidden, whatever page was showing
            // when the module last closed.
            _pageIndex = 1;
            _isRoomIdSearch = false;
            _view.SetBtnRightActive(true);
            _view.SetBtnLeftActive(false);
            var minCoin = _view.GetMinCoin();
            var maxCoin = _view.GetMaxCoin();

            // A fresh iterator is made on each open, because a finished or stopped iterator cannot
            // be restarted.
            _updateListRoutine = UpdateListInterval();
            _view.StartCoroutine(_updateListRoutine);
        }
        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
            _view.StopCoroutine(_updateListRoutine);
        }
        private IEnumerator UpdateListInterval()
        {
            while (true)
            {
                // In room ID search mode the loop keeps waiting without fetching, so polling
                // resumes by itself once the flag is cleared.
                if (_isRoomIdSearch)
                { 
                    yield return new WaitForSeconds(_updateInterval);
                    continue;
                }
                var minCoin = _view.GetMinCoin();
                var maxCoin = _view.GetMaxCoin();
                // Polls pass `isPageChange` false, so the reply only refills the current page and
                // is dropped if the user has moved to another page.
                UpdateList(_pageIndex, minCoin,maxCoin);
                yield return new WaitForSeconds(_updateInterval);
            }
        }
        /// <summary>
        /// Sends the page request and hands the rooms to `OnListGetSuccess`. A transport error is
        /// dropped without a message, and a server error code is shown through
        /// `FarmHttp.ShowError`.
        /// </summary>
        private void UpdateList(int pageIndex, int minCoin = 0, int maxCoin = 0, bool isPageChange =false, string roomId = null)
        {
            var req = new AdventureRoomListReq
            {
                PageNo = pageIndex,
                PageSize =4,
                RoomID = roomId,
                MinBaseCoin = minCoin,
                MaxBaseCoin =maxCoin,
            };
            FarmHttp.PostData<AdventureRoomListResp>(FarmUrl.AdventureRoomList, req, ((err, adventureRoomListResp) =>
            {
                if (err != null)
                {
                    return;
                }
                if (adventureRoomListResp.ErrorCode == ErrorCode.Success)
                {
                    OnListGetSuccess(pageIndex, adventureRoomListResp.Rooms, isPageChange);
                }
                else
                {
                    FarmHttp.ShowError(adventureRoomListResp);
                }
            }));
        }

        private void OnListGetSuccess(int pageIndex, List<AdventureRoom> result, bool isPageChange)
        {
            if (isPageChange)
            {
                // A null list always aborts. An empty list aborts only when moving forward. For
                // example, from page 2 a right click asks for page 3; if it comes back empty, a
                // toast is shown and `_pageIndex` stays 2.
                if (result == null || (result.Count == 0 && pageIndex > _pageIndex))
                {
                    var showMsgBundle = new Bundle();
                    showMsgBundle.StringValue = "已经是最后一页了!";
                    EventManager.Post(EventName.Toast, showMsgBundle);
                    return;
                }
                // The page index is committed only after the server answers, so a failed or empty
                // forward request leaves the shown page unchanged.
                _pageIndex = pageIndex;
                _view.SetBtnLeftActive(!(_pageIndex == 1));
                // Results are copied into the four fixed slots, padding with null. Three rooms
                // fill slots 0–2 and leave slot 3 null.
                for (int i = 0; i < _currentPageRoomInfos.Count; i++)
                {
                    if (i < result.Count)
                        _currentPageRoomInfos[i] = result[i];
                    else
                        _currentPageRoomInfos[i] = null;
                }
                // Page turns hand the list to the view again. This also reattaches it to the
                // adapter.
                _view.SetRoomList(_currentPageRoomInfos);
            }
            else
            {
                // Drops a stale poll reply. If a poll for page 1 is in flight when the user moves
                // to page 2, the page 1 reply is ignored.
                if (pageIndex != _pageIndex)
                    return;
                for (int i = 0; i < _currentPageRoomInfos.Count; i++)
                {
                    // A null result on a poll clears all four slots instead of keeping the old
                    // rooms.
                    if (result != null)
                    {
                        if (i < result.Count)
                            _currentPageRoomInfos[i] = result[i];
                        else
                            _currentPageRoomInfos[i] = null;
                    }else
                        _currentPageRoomInfos[i] = null;
                }
                _view.RefreshList();
            }
        }
        public void OnCloseClick()
        {
            Module.CloseModule(ModuleName.IslandRoomList);
        }
        public void OnPageLeftClick()
        {
            // Pages are numbered from 1, so there is nothing to the left of page 1.
            if (_pageIndex == 1)
                return;
            var pageIndex = _pageIndex - 1;
            var minCoin = _view.GetMinCoin();
            var maxCoin =_view.GetMaxCoin();
            UpdateList(pageIndex, minCoin, maxCoin, isPageChange:true);
        }
        public void OnPageRightClick()
        {
            // No upper bound is kept here. The end of the list is found when the next page comes
            // back empty and is refused in `OnListGetSuccess`.
            var pageIndex = _pageIndex + 1;
            var minCoin = _view.GetMinCoin();
            var maxCoin = _view.GetMaxCoin();
            UpdateList(pageIndex, minCoin, maxCoin, isPageChange:true);
        }

        /// <summary>
        /// Looks up one room by the typed ID. Joining is refused with a toast if no room exists, if
        /// it has 3 or more players, or if its `Status` is 1. Otherwise the room is passed to
        /// IslandCreate as a join.
        /// </summary>
        public void OnSearchClick()
        {
            var value = _view.GetRoomId();
            // Only an exactly empty string is refused. Whitespace is sent to the server as typed.
            if (value == String.Empty)
            {
                var showMsgBundle = new Bundle();
                showMsgBundle.StringValue = "请输入房间号";
                EventManager.Post(EventName.Toast, showMsgBundle);
                return;
            }
            var req = new AdventureRoomInfoReq
            {
                RoomID = value,
            };
            FarmHttp.PostData<AdventureRoomInfoResp>(FarmUrl.AdventureRoomInfo, req,
                ((err, adventureRoomInfoResp) =>
                {
                    if (err != null)
                    {
                        return;
                    }
                    if (adventureRoomInfoResp.ErrorCode == ErrorCode.Success)
                    {
                        if (adventureRoomInfoResp.Room == null)
                        {
                            var showMsgBundle = new Bundle();
                            showMsgBundle.StringValue = "房间不存在";
                            EventManager.Post(EventName.Toast, showMsgBundle);
                            return;
                        }
                        if (adventureRoomInfoResp.Room.Players.Count >= 3)
                        {
                            var showMsgBundle = new Bundle();
                            showMsgBundle.StringValue = "房间人数已满";
                            EventManager.Post(EventName.Toast, showMsgBundle);
                            return;
                        }
                        if (adventureRoomInfoResp.Room.Status == 1)
                        {
                            var showMsgBundle = new Bundle();
                            showMsgBundle.StringValue = "该房间已开始游戏";
                            EventManager.Post(EventName.Toast, showMsgBundle);
                            return;
                        }
                        var bundle = new Bundle();
                        bundle.StringValue = "join";
                        bundle.ObjectValue = adventureRoomInfoResp.Room;
                        Module.OpenModule(ModuleName.IslandCreate, bundle);
                    }
                    else if (adventureRoomInfoResp.ErrorCode == 407)
                    {
                        var showMsgBundle = new Bundle();
                        showMsgBundle.StringValue = adventureRoomInfoResp.Error;
                        EventManager.Post(EventName.Toast, showMsgBundle);
                    }
                    else
                    {
                        FarmHttp.ShowError(adventureRoomInfoResp);
                    }
                }));    
        }
        /// <summary>
        /// A coin range change always restarts at page 1. `_pageIndex` is set before the request,
        /// so the reply passes the stale-page check even though it goes in as a poll
        /// (`isPageChange` false).
        /// </summary>
        public void OnMinOrMaxCoinChange()
        {
            if (_isRoomIdSearch)
            {
                _isRoomIdSearch = false;
                _view.SetBtnRightActive(true);
            }
            _pageIndex = 1;
            _view.SetBtnLeftActive(false);
            var minCoin = _view.GetMinCoin();
            var maxCoin = _view.GetMaxCoin();
            UpdateList(_pageIndex,minCoin,maxCoin,isPageChange:false);
        }
        /// <summary>
        /// Acts only when leaving room ID search mode with the field cleared. Editing the ID in
        /// normal mode does nothing here.
        /// </summary>
        public void OnRoomEditEnd()
        {
            var value = _view.GetRoomId();
            if (_isRoomIdSearch && value == string.Empty)
            {
                _isRoomIdSearch = false;
                _view.SetBtnRightActive(true);
                _pageIndex = 1;
                _view.SetBtnLeftActive(false);
                var minCoin = _view.GetMinCoin();
                var maxCoin = _view.GetMaxCoin();
                UpdateList(_pageIndex, minCoin, maxCoin);
            }
        }
        public void OnJoinClick(AdventureRoom adventureRoom)
        {
            // A room is treated as full at exactly 3 players, the same capacity as the "/3" shown
            // on each row.
            if (adventureRoom.Players.Count == 3)
            {
                var showMsgBundle = new Bundle();
                showMsgBundle.StringValue = "房间人数已满";
                EventManager.Post(EventName.Toast, showMsgBundle);
                return;
            }
            var bundle = new Bundle();
            bundle.StringValue = "join";
            bundle.ObjectValue = adventureRoom;
            Module.OpenModule(ModuleName.IslandCreate, bundle);
        }
    }
}
