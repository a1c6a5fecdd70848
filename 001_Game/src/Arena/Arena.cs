/*
 * Drives the arena screen as presenter for four views that OnLoad loads once. While the screen is
 * open it polls one page of six fights every few seconds. It also sorts the cached livestock into
 * entered animals (AnimalState 2) and eligible ones (AnimalState 1 at or above MinWeight). List
 * type and page index are shared state: each request captures them when sent, and its response is
 * dropped if they have moved on. Animals flagged in the choose view are entered with one join
 * request each, then the match view opens, where entries can be cancelled.
 */
using System.Collections;
using System.Collections.Generic;
using Framework.Core;
using Game.Common;
using Game.Common.FarmData;
using UnityEngine;
using System.Linq;
using Bundle = Framework.Core.Bundle;

namespace Game.Arena {

    public class Arena : Module, IArenaPresenter {
        private HandBookView _handBookView;
        private ArenaView _view;
        private ArenaSettingView _settingView;
        private ArenaChooseView _chooseView;
        private ArenaMatchView _matchView;

        /// <summary>
        /// Selects the polled list: 0 requests GetFightList, 1 GetMyFights, any other value
        /// GetMyFollowFights.
        /// </summary>
        private int _listType;
        /// <summary>
        /// The 1-based page on screen. It only changes once a page request returns entries, so
        /// asking for a missing page leaves it as it is.
        /// </summary>
        private int _pageIndex = 1;
        private float _listFreshInterval = 3;
        /// <summary>
        /// Fights of the shown page by slot. It is null before the first response, which makes
        /// every slot count as empty in OnFightItemClick.
        /// </summary>
        private List<FightInfo> _currentPageFightInfos;
        /// <summary>
        /// The choose view holds a reference to this same list, so clearing and refilling it here
        /// changes what that view shows. _matchAniamls is shared with the match view the same way.
        /// </summary>
        private List<LiveStock> _canFightAniamls = new List<LiveStock>();
        private List<LiveStock> _matchAniamls = new List<LiveStock>();
        /// <summary>
        /// The hand book view is the HandBook child of the main view, not an entity of its own.
        /// OnUnload releases the same four entity names.
        /// </summary>
        public override void OnLoad(Bundle bundle) {
            AudioManager.Instance.LoadAudioClip("Audios/bgm_square_2", "Audios/bgm_square_2");
            var view = ViewManager.Instance.LoadViewEntity("ArenaView");
            _view = new ArenaView(view);
            _view.BindPresenter(this);
            var handbookTransform = view.Find("HandBook");
            _handBookView = new HandBookView(handbookTransform as RectTransform);
            var viewMatch = ViewManager.Instance.LoadViewEntity("ArenaMatchView");
            _matchView = new ArenaMatchView(viewMatch);
            _matchView.BindPresenter(this);
            var viewChoose = ViewManager.Instance.LoadViewEntity("ArenaChooseView");
            _chooseView = new ArenaChooseView(viewChoose);
            _chooseView.BindPresenter(this);
            var viewSetting = ViewManager.Instance.LoadViewEntity("ArenaSettingView");
            _settingView = new ArenaSettingView(viewSetting);
            _settingView.BindPresenter(this);
        }

        public override void OnUnload(Bundle bundle) {
            AudioManager.Instance.UnloadAudioClip("Audios/bgm_square_2");
            ViewManager.Instance.UnloadViewEntity("ArenaView");
            ViewManager.Instance.UnloadViewEntity("ArenaMatchView");
            ViewManager.Instance.UnloadViewEntity("ArenaChooseView");
            ViewManager.Instance.UnloadViewEntity("ArenaSettingView");
        }

        public override void OnOpen(Bundle bundle) {
            // Registered here and removed in OnClose, so livestock changes only rebuild the lists
            // while the screen is open.
            EventManager.Register("change.liveStocks", OnAnimalDateChange);
            AudioManager.Instance.PlayBgm("Audios/bgm_square_2");
            _view.Show();
            _pageIndex = 1;
            _view.SetBtnLeftActive(false);
            // Assigned before starting because the loop tests this field. If it were still null
            // when the enumerator first ran, the loop would end without polling.
            m_updateListRoutine = UpdateList(_listFreshInterval);
            StartCoroutine(m_updateListRoutine);
            UpdateMatch();
            AnimalDataUpdater.instance.CheckUpdate();
        }

        public override void OnClose(Bundle bundle) {
            EventManager.UnRegister("change.liveStocks", OnAnimalDateChange);
            _view.Hide();
            // Clearing the field also fails the loop's condition, so the enumerator cannot run
            // another pass even if resumed.
            StopCoroutine(m_updateListRoutine);
            m_updateListRoutine = null;
            AnimalDataUpdater.instance.StopUpdate();
        }

        private void UpdateMatch()
        {
            OnAnimalDateChange(null);
        }
        
        /// <summary>
        /// Rebuilds both animal lists from the cached LiveStocks data and does not read the bundle.
        /// State 2 goes to the match list, and state 1 goes to the eligible list only when Weight
        /// &gt;= MinWeight, so weight 40 with MinWeight 50 is left out. Each eligible animal's
        /// choice flag is cleared, so choose-view selections are lost on every rebuild.
        /// </summary>
        private void OnAnimalDateChange(Bundle bundle)
        {
            var totalAniamls = CacheManager.GetData<List<LiveStock>>("LiveStocks");
            _matchAniamls.Clear();
            _canFightAniamls.Clear();
            for (int i = 0; i < totalAniamls.Count; i++)
            {
                var stock = totalAniamls[i];
                if (stock.AnimalState == 2)
                {
                    _matchAniamls.Add(stock);
                }
                if (stock.AnimalState == 1 && stock.Weight >= stock.MinWeight)
                {
                    stock.IsChoosed = false;
                    _canFightAniamls.Add(stock);
                }
            }

            // Open views already hold these lists and only need repainting; hidden views get them
            // when next shown.
            if (_chooseView.gameObject.activeSelf)
            {
                _chooseView.RefreshList();
            }

            if(_matchAniamls.Count > 0) {
                _view.SetBtnMatchActive(true);
            } else {
                _view.SetBtnMatchActive(false);
            }
            
            if (_matchView.gameObject.activeSelf)
            {
                _matchView.RefreshList();
            }
        }
        
        IEnumerator m_updateListRoutine;
        /// <summary>
        /// Polls once immediately and then every deltaTime seconds, until OnClose clears
        /// m_updateListRoutine.
        /// </summary>
        IEnumerator UpdateList(float deltaTime)  {
            while(m_updateListRoutine != null)
            {
                UpdateList();
                yield return new WaitForSeconds(deltaTime);
            }
        }

        /// <summary>
        /// Copies the list type and page so each response can be checked against the state at the
        /// moment it was sent.
        /// </summary>
        private void UpdateList()
        {
            var listType = _listType;
            var pageIndex = _pageIndex;
            if(_listType == 0) {
                UpdateAllFightList(listType, pageIndex);
            } else if(_listType == 1) {
                UpdateMyFightList(listType, pageIndex);
            } else {
                UpdateMyBetFightList(listType, pageIndex);
            }
        }

        /// <summary>
        /// Requests another page without changing _pageIndex. The page-change branch of
        /// OnListGetSuccess commits the new index only if the page has entries.
        /// </summary>
        private void PageList(int pageIndex)
        {
            var listType = _listType;
            if (_listType == 0)
            {
                UpdateAllFightList(listType, pageIndex, true);
            }
            else if (_listType == 1)
            {
                UpdateMyFightList(listType, pageIndex, true);
            }
            else
            {
                UpdateMyBetFightList(listType, pageIndex, true);
            }
        }

        /// <summary>
        /// Six per page matches the six slots filled in OnListGetSuccess.
        /// </summary>
        void UpdateAllFightList(int listType, int pageIndex, bool isPageChange = false)
        {
            var reqData = new GetFightListReq
            {
                PageNo = pageIndex,
                PageSize = 6,
                AnimalNo = 0,
            };
            FarmHttp.PostData<GetFightListResp>(FarmUrl.GetFightList, reqData, (err, getFightListResp) => {
                // Transport errors and error code 400 are dropped silently, so a failing poll
                // leaves the current page on screen; other error codes are shown to the user.
                if (err != null) {
                    return;
                }
                if(getFightListResp.ErrorCode == ErrorCode.Success) {
                    if (!_view.gameObject.activeSelf)
                    {
                        return;
                    }
                    OnListGetSuccess(listType, pageIndex, getFightListResp.Result, isPageChange);
                } else if(getFightListResp.ErrorCode == 400) {
                } else {
                    FarmHttp.ShowError(getFightListResp);
                }
            }, _view, false);
        }
        void UpdateMyFightList(int listType, int pageIndex, bool isPageChange = false)
        {
            var reqData = new GetMyFightsReq()
            {
                PageNo = pageIndex,
                PageSize = 6,
            };
            FarmHttp.PostData<GetMyFightsResp>(FarmUrl.GetMyFights, reqData, (err, getMyFightsResp) => {
                if (err != null) {
                    return;
                }
                if (getMyFightsResp.ErrorCode == ErrorCode.Success) {
                    if (!_view.gameObject.activeSelf)
                    {
                        return;
                    }
                    OnListGetSuccess(listType, pageIndex, getMyFightsResp.Result, isPageChange);
                } else if (getMyFightsResp.ErrorCode == 400) {
                } else {
                    FarmHttp.ShowError(getMyFightsResp);
                }
            }, _view, false);
        }
        void UpdateMyBetFightList(int listType, int pageIndex, bool isPageChange = false)
        {
            var reqData = new GetMyFollowFightsReq
            {
                PageNo = pageIndex,
                PageSize = 6,
            };
            FarmHttp.PostData<GetMyFollowFightsResp>(FarmUrl.GetMyFollowFights, reqData, (err, getMyFollowFightsResp) => {
                if (err != null) {
                    return;
                }
                if (getMyFollowFightsResp.ErrorCode == ErrorCode.Success) {
                    if (!_view.gameObject.activeSelf)
                    {
                        return;
                    }
                    OnListGetSuccess(listType, pageIndex, getMyFollowFightsResp.Result, isPageChange);
                } else if (getMyFollowFightsResp.ErrorCode == 400) {
                } else {
                    FarmHttp.ShowError(getMyFollowFightsResp);
                }
            }, _view, false);
        }

        void OnListGetSuccess(int listType, int pageIndex, List<FightInfo> result, bool isPageChange = false) {
            if(isPageChange) {
                if (listType != _listType) {
                    return;
                }

                // Moving forward onto an empty or null page keeps the current page and shows a
                // last-page toast. For example, on page 3 of 15 fights, page 4 returns empty and
                // _pageIndex stays 3. An empty page reached going back is committed and shown as
                // empty slots.
                if (result == null || (result.Count == 0 && pageIndex > _pageIndex))
                {
                    Bundle toastBundle = new Bundle();
                    toastBundle.StringValue = "已经是最后一页了!";
                    EventManager.Post("Toast", toastBundle);
                }
                else
                {
                    _pageIndex = pageIndex;
                    _view.SetBtnLeftActive(_pageIndex == 1 ? false : true);
                    _currentPageFightInfos = result;
                    // Slots past the end of the result are cleared; a result of 4 fights fills
                    // slots 0-3 and sets slots 4 and 5 to null.
                    for (int i = 0; i < 6; i++)
                    {
                        FightInfo fightInfo = null;
                        if (_currentPageFightInfos != null && i < _currentPageFightInfos.Count)
                        {
                            fightInfo = result[i];
                        }
                        _view.SetFightItem(i, fightInfo);
                    }
                }
            } else {
                // A poll whose list type or page no longer matches the screen is stale, such as a
                // page 1 poll landing after the user moved to page 2, and it is ignored.
                if (listType != _listType || pageIndex != _pageIndex) {
                    return;
                }
                
                _currentPageFightInfos = result;
                for (int i = 0; i < 6; i++) {
                    FightInfo fightInfo = null;
                    if (_currentPageFightInfos != null && i < _currentPageFightInfos.Count) {
                        fightInfo = result[i];
                    }
                    _view.SetFightItem(i, fightInfo);
                }
            }
        }

        #region presenter
        public void OnCloseClick()
        {
            CloseModule("Arena");
        }

        public void OnPageLeftClick()
        {
            if (_pageIndex == 1) return;
            int pageIndex = _pageIndex - 1;
            PageList(pageIndex);
        }

        public void OnPageRightClick()
        {
            // No upper bound is known here; the response decides whether the next page exists.
            int pageIndex = _pageIndex + 1;
            PageList(pageIndex);
        }

        public void OnSettingClick()
        {
            _settingView.Show(AnimationShowType.FadeInAndScale, 0.35f, DG.Tweening.Ease.OutBack);
            _settingView.SetType(_listType);
        }

        /// <summary>
        /// Rebuilds the eligible list with the same filter as OnAnimalDateChange, clearing all
        /// choice flags, and opens the choose view on it. The match list is left as it is.
        /// </summary>
        public void OnFightClick() {
            var totalAniamls = CacheManager.GetData<List<LiveStock>>("LiveStocks");
            _canFightAniamls.Clear();
            for (int i = 0; i < totalAniamls.Count; i++)
            {
                var stock = totalAniamls[i];
                if (stock.AnimalState == 1 && stock.Weight >= stock.MinWeight)
                {
                    stock.IsChoosed = false;
                    _canFightAniamls.Add(stock);
                }
            }
            _chooseView.Show(AnimationShowType.FadeInAndScale, 0.35f, DG.Tweening.Ease.OutBack);
            _chooseView.SetListData(_canFightAniamls);
        }

        public void OnFightAnimalChoose(LiveStock liveStock)
        {
            //选择的动物
        }

        /// <summary>
        /// Sends one JoinFight request per animal flagged in the choose view. The callbacks share
        /// requestCount and responseCount through the closure. The match view opens on the success
        /// or transport-error response that brings responseCount level with requestCount; any other
        /// error code is only shown. If nothing is flagged, no request is sent and only the choose
        /// view closes.
        /// </summary>
        public void OnFightAnimalChooseConfirm()
        {
            _chooseView.Hide();
            int requestCount = 0;
            int responseCount = 0;
            for (int i = 0; i < _canFightAniamls.Count; i++)
            {
                var stock = _canFightAniamls[i];
                if (!stock.IsChoosed)
                {
                    continue;
                }

                requestCount++;
                //发起报名请求
                var reqData = new JoinFightReq
                {
                    StockNo = stock.StockNo,
                };
                FarmHttp.PostData<JoinFightResp>(FarmUrl.JoinFight, reqData, (err, joinFightResp) =>
                {
                    responseCount++;
                    if (err != null)
                    {
                        //显示最新的
                        if (responseCount == requestCount)
                        {
                            _view.SetBtnMatchActive(true);
                            AnimalDataUpdater.instance.CheckUpdate();
                            _matchView.Show(AnimationShowType.FadeInAndScale, 0.35f, DG.Tweening.Ease.OutBack);
                            _matchView.SetListData(_matchAniamls);
                        }

                        return;
                    }

                    if (joinFightResp.ErrorCode == ErrorCode.Success)
                    {
                        // Marks the animal as entered locally so its state agrees with the match
                        // list before the next rebuild from the cache.
                        stock.AnimalState = 2;
                        _matchAniamls.Add(stock);
                        if(responseCount == requestCount)
                        {
                            _view.SetBtnMatchActive(true);
                            AnimalDataUpdater.instance.CheckUpdate();
                            _matchView.Show(AnimationShowType.FadeInAndScale, 0.35f, DG.Tweening.Ease.OutBack);
                            _matchView.SetListData(_matchAniamls);
                        }
                    }
                    else
                    {
                        FarmHttp.ShowError(joinFightResp);
                    }
                }, _view, true);
            }
        }

        public void OnMatchClick() {
            // The match view keeps a reference to _matchAniamls, so later additions and removals
            // appear after a refresh.
            _matchView.Show(AnimationShowType.FadeInAndScale, 0.35f, DG.Tweening.Ease.OutBack);
            _matchView.SetListData(_matchAniamls);
        }

        public void OnHandBookClick() {
            _handBookView.ShowView(null);
        }
        
        /// <summary>
        /// Withdraws one entered animal. Only on success is it removed from the local match list
        /// and the match view repainted; a transport error changes nothing.
        /// </summary>
        public void OnFightAnimalCancel(LiveStock liveStock)
        {
            var reqData = new CancelFightReq()
            {
                StockNo = liveStock.StockNo,
            };
            FarmHttp.PostData<GetMyFollowFightsResp>(FarmUrl.CancelFight, reqData, (err, getMyFollowFightsResp) => {
                if (err != null) {
                    return;
                }

                if (getMyFollowFightsResp.ErrorCode == ErrorCode.Success)
                {
                    if (_matchAniamls.Contains(liveStock))
                    {
                        _matchAniamls.Remove(liveStock);
                        _matchView.RefreshList();
                    }
                }
                else {
                    FarmHttp.ShowError(getMyFollowFightsResp);
                }
            }, _view, true);
        }
        #endregion

        #region IArenaPresenter

        /// <summary>
        /// Switching to another type resets to page 1, hides back, shows forward, and fetches at
        /// once through the polling path. That response is accepted because type and page were
        /// updated first. Selecting the current type does nothing.
        /// </summary>
        public void OnListTypeChange(int type) {
            if (_listType == type) {
                return;
            }
            _pageIndex = 1;
            _listType = type;
            _view.SetBtnLeftActive(false);
            _view.SetBtnRightActive(true);
            UpdateList();
        }


        public void OnFightItemClick(int index)
        {
            // A click on an empty slot, including any slot before the first page arrives, opens
            // the animal choose flow instead of a fight.
            if(_currentPageFightInfos == null || index >= _currentPageFightInfos.Count)
            {
                OnFightClick();
                return;
            }
            var fightInfo = _currentPageFightInfos[index];
            var bundle = new Bundle();
            bundle.StringValue = "Arena";
            bundle.ObjectValue = fightInfo;

            OpenModule("Fight", bundle);
        }
        #endregion
    }
}
