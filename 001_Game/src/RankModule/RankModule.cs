/*
 * Runs a four-tab leaderboard screen: wealth, adventure, animal and red package lists, each a grid
 * list fed by its own adapter. OnLoad builds every widget once and must run before OnOpen, which
 * reads two config switches, empties all lists, shows the view and sends four independent HTTP
 * requests whose callbacks fill the lists in whatever order they return. The adventure and animal
 * callbacks also cache their whole response and the player's own current and previous entries. Tab
 * switches, the previous/current buttons and the reward-claim handlers all read that cached state.
 * A claim marks the cached previous entry as received.
 */
using System;
using System.Collections.Generic;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.RankModule
{
    /// <summary>
    /// Acts as the presenter for the rank screen: the view and the two reward list adapters are
    /// given this object and call its public handlers.
    /// </summary>
    public class RankModule : Framework.Core.Module, IRankPresenter
    {
        private RankView _view;
        private RewardView _rewardView;
        /// <summary>
        /// One widget/adapter pair per tab. The toggle indexes checked below are 0 wealth, 1
        /// adventure, 2 animal and 3 red package.
        /// </summary>
        private UIGridListView<RankListItem> _listWidgetWealth;
        private UIGridListView<RewardRankListItem> _listWidgetAdventure;
        private UIGridListView<RewardRankListItem> _listWidgetAnimal;
        private UIGridListView<RankListItem> _listWidgetRedpackage;
        private RankListAdapter _listAdapterWealth;
        private RewardRankListAdapter _listAdapterAdventure;
        private RewardRankListAdapter _listAdapterAnimal;
        private RankListAdapter _listAdapterRedpackage;

        private Button _btnPreAnimal;
        private Button _btnCurAnimal;
        private SelfRankItem _selfAnimalRankItem;
        /// <summary>
        /// Index of the player in the current adventure ranking, or -1 when absent.
        /// SelfRankItem.UpdateData shows the off-list state for any negative index.
        /// </summary>
        private int _selfCurAnimalRankIndex;
        private Rank _selfCurAnimalRank;
        private int _selfPreAnimalRankIndex;
        private Rank _selfPreAnimalRank;
        /// <summary>
        /// Last successful fight ranking response. It stays null until that request succeeds, which
        /// is why the tab and button handlers check it before reading Result.
        /// </summary>
        private GetFightCoinTopResp _getFightCoinTopResp;
        /// <summary>
        /// Badge under the third toggle. It is shown while the player's previous animal entry has
        /// items with IsReceive 0.
        /// </summary>
        private GameObject _objHasAnimalReward;

        private Button _btnPreAdventure;
        private Button _btnCurAdventure;
        private SelfRankItem _selfAdventureRankItem;
        private int _selfCurAdventureRankIndex;
        private Rank _selfCurAdventureRank;
        private int _selfPreAdventureRankIndex;
        private Rank _selfPreAdventureRank;
        private GetAdventureSingleCoinTopResp _getAdventureCoinTopResp;
        private GameObject _objHasAdventureReward;
        /// <summary>
        /// Image0, Image1, BtnPre and BtnCur of the adventure tab. All four are hidden together
        /// when the leaderboard config value is not 1.
        /// </summary>
        private List<GameObject> _adventureObjs;
        private List<GameObject> _animalObjs;
        /// <summary>
        /// Taken from game config on each open. When it is 1, the previous/current switch is shown;
        /// any other value hides the switch elements.
        /// </summary>
        private int _animalState;
        private int _adventureState;

        /// <summary>
        /// Wires every widget once. Each ScrollView gets a new MonoBehaviourAdapter, which is bound
        /// to its UIGridListView before the adapter is attached, so the list has both a host
        /// component and a data source before any refresh.
        /// </summary>
        public override void OnLoad(Bundle bundle)
        {
            var viewRoot = ViewManager.Instance.LoadViewEntity(nameof(RankView));
            _view = new RankView(viewRoot);
            _view.SetPresenter(this);
            _rewardView = new RewardView();
            // The reward popup is a child of the same view root, so it loads and unloads with the
            // rank view.
            _rewardView.BindWidget(viewRoot.Find("RewardView"));
            _listAdapterWealth = new RankListAdapter();
            _listAdapterAdventure = new RewardRankListAdapter();
            _listAdapterAnimal = new RewardRankListAdapter();
            _listAdapterRedpackage = new RankListAdapter();
            var wealthView = viewRoot.Find("Content/ViewRoot/ViewWealth");
            var scrollComponentWealth = wealthView.Find("ScrollView").gameObject
                .AddComponent<MonoBehaviourAdapter>();
            _listWidgetWealth = new UIGridListView<RankListItem>();
            _listWidgetWealth.InitMonoAdapter(scrollComponentWealth);
            _listWidgetWealth.SetListAdapter(_listAdapterWealth);

            var adventureView = viewRoot.Find("Content/ViewRoot/ViewAdventure");
            var scrollComponentAdventure = adventureView.Find("ScrollView").gameObject
                .AddComponent<MonoBehaviourAdapter>();
            _listWidgetAdventure = new UIGridListView<RewardRankListItem>();
            _listWidgetAdventure.InitMonoAdapter(scrollComponentAdventure);
            _listWidgetAdventure.SetListAdapter(_listAdapterAdventure);
            _listAdapterAdventure.SetPresenter(this, false);
            _btnCurAdventure = adventureView.Find("BtnCur").GetComponent<Button>();
            _btnCurAdventure.onClick.AddListener(OnRankAdventureCurClick);
            _btnPreAdventure = adventureView.Find("BtnPre").GetComponent<Button>();
            _btnPreAdventure.onClick.AddListener(OnRankAdventurePreClick);
            _adventureObjs = new List<GameObject>();
            _adventureObjs.Add(adventureView.Find("Image0").gameObject);
            _adventureObjs.Add(adventureView.Find("Image1").gameObject);
            _adventureObjs.Add(adventureView.Find("BtnPre").gameObject);
            _adventureObjs.Add(adventureView.Find("BtnCur").gameObject);
            _selfAdventureRankItem = new SelfRankItem(adventureView.Find("ItemSelf"));
            _selfAdventureRankItem.btnReward.onClick.AddListener(OnSelfAdventureRewardClick);
            // The badge is found under the toggle group rather than inside the adventure view, so
            // it stays visible while another tab is shown.
            _objHasAdventureReward = viewRoot.Find("Content/ToggleGroup/Toggle1/Sign").gameObject;

            var animalView = viewRoot.Find("Content/ViewRoot/ViewAnimal");
            var scrollComponentAnimal = animalView.Find("ScrollView").gameObject
                .AddComponent<MonoBehaviourAdapter>();
            _listWidgetAnimal = new UIGridListView<RewardRankListItem>();
            _listWidgetAnimal.InitMonoAdapter(scrollComponentAnimal);
            _listWidgetAnimal.SetListAdapter(_listAdapterAnimal);
            _listAdapterAnimal.SetPresenter(this, true);
            _btnCurAnimal = animalView.Find("BtnCur").GetComponent<Button>();
            _btnCurAnimal.onClick.AddListener(OnRankAnimalCurClick);
            _btnPreAnimal = animalView.Find("BtnPre").GetComponent<Button>();
            _btnPreAnimal.onClick.AddListener(OnRankAnimalPreClick);
            _animalObjs = new List<GameObject>();
            _animalObjs.Add(animalView.Find("Image0").gameObject);
            _animalObjs.Add(animalView.Find("Image1").gameObject);
            _animalObjs.Add(animalView.Find("BtnPre").gameObject);
            _animalObjs.Add(animalView.Find("BtnCur").gameObject);
            _selfAnimalRankItem = new SelfRankItem(animalView.Find("ItemSelf"));
            _selfAnimalRankItem.btnReward.onClick.AddListener(OnSelfAnimalRewardClick);
            _objHasAnimalReward = viewRoot.Find("Content/ToggleGroup/Toggle2/Sign").gameObject;

            var redpackageView = viewRoot.Find("Content/ViewRoot/ViewRedpackage");
            var scrollComponentRedpackage = redpackageView.Find("ScrollView").gameObject
                .AddComponent<MonoBehaviourAdapter>();
            _listWidgetRedpackage = new UIGridListView<RankListItem>();
            _listWidgetRedpackage.InitMonoAdapter(scrollComponentRedpackage);
            _listWidgetRedpackage.SetListAdapter(_listAdapterRedpackage);
        }

        public override void OnUnload(Bundle bundle)
        {
            // Unloads by the same name used in LoadViewEntity so the matching entity is released.
            ViewManager.Instance.UnloadViewEntity(nameof(RankView));
        }

        /// <summary>
        /// Each open starts from empty lists and refetches all four rankings. No result from an
        /// earlier open is shown until its new response arrives, though the cached adventure and
        /// fight responses remain set from before.
        /// </summary>
        public override void OnOpen(Bundle bundle)
        {
            var gamePramData = CacheManager.GetData<GameParamConfig>();
            // Both parameters must exist and hold integer text; int.Parse throws on anything else.
            var adPlayerPara = gamePramData.data.Find(x => x.ParamName == "AdventureLeaderboard");
            var fightPlayerPara = gamePramData.data.Find(x => x.ParamName == "FightLeaderboard");
            _adventureState = int.Parse(adPlayerPara.ParamValue);
            _animalState = int.Parse(fightPlayerPara.ParamValue);
            // Passing null makes each adapter report zero elements, so rows from a previous open
            // are not drawn while the requests are pending.
            _listAdapterAdventure.SetData(null);
            _listAdapterAnimal.SetData(null);
            _listAdapterWealth.SetData(null);
            _listAdapterRedpackage.SetData(null);
            _listWidgetWealth.Refresh();
            _listWidgetAdventure.Refresh();
            _listWidgetAnimal.Refresh();
            _listWidgetRedpackage.Refresh();
            _view.Show();
            var headICoinTopReq = new GetCoinTopReq();
            FarmHttp.PostData<GetCoinTopResp>(FarmUrl.GetCoinTop, headICoinTopReq,
                (err, getCoinTopResp) =>
                {
                    if (err != null)
                        return;
                    // On a transport error or a non-success code, the wealth list keeps the empty
                    // state set above.
                    if (getCoinTopResp.ErrorCode == ErrorCode.Success)
                    {
                        _listAdapterWealth.SetData(getCoinTopResp.Result);
                        // The tab on screen is repainted in place and hidden tabs are refreshed.
                        // Each callback below applies the same check with its own tab index.
                        if (_view.GetToggleGroupIndex() == 0)
                            _listWidgetWealth.Repaint();
                        else
                            _listWidgetWealth.Refresh();
                    }
                }, _view, false);
            var getACoinTopReq = new GetAdventureSingleCoinTopReq();

            FarmHttp.PostData<GetAdventureSingleCoinTopResp>(FarmUrl.GetAdventureSingleCoinTop, getACoinTopReq,
                (err, getAdventureSingleCoinTopResp) =>
                {
                    if (err != null)
                        return;
                    if (getAdventureSingleCoinTopResp.ErrorCode == ErrorCode.Success)
                    {
                        _getAdventureCoinTopResp = getAdventureSingleCoinTopResp;
                        // The list is about to show the current period, so only Pre is offered as
                        // the switch. Without this reset, buttons left by an earlier Pre click on
                        // a previous open could disagree with the list.
                        if (_adventureState == 1)
                        {
                            _btnPreAdventure.gameObject.SetActive(true);
                            _btnCurAdventure.gameObject.SetActive(false);
                        }
                        else
                        {
                            for (int i = 0; i < _adventureObjs.Count; i++)
                            {
                                _adventureObjs[i].SetActive(false);
                            }
                        }

                        var player = CacheManager.GetData<Player>();
                        // FindIndex returns -1 when the player is not in the list. A placeholder
                        // entry is then built from the cached Player so the self row can still
                        // show name, avatar and the CurPlayerFightCoin score.
                        _selfCurAdventureRankIndex =
                            getAdventureSingleCoinTopResp.Result.Ranks.FindIndex(x => x.PlayerID == player.PlayerID);
                        if (_selfCurAdventureRankIndex == -1)
                        {
                            _selfCurAdventureRank = new Rank();
                            _selfCurAdventureRank.Avatar = player.Avatar;
                            _selfCurAdventureRank.NickName = player.NickName;
                            _selfCurAdventureRank.Value = getAdventureSingleCoinTopResp.Result.CurPlayerFightCoin;
                        }
                        else
                        {
                            _selfCurAdventureRank =
                                getAdventureSingleCoinTopResp.Result.Ranks[_selfCurAdventureRankIndex];
                        }

                        // The previous period is searched separately because the player's position
                        // can differ between Ranks and LastRank.
                        _selfPreAdventureRankIndex =
                            getAdventureSingleCoinTopResp.Result.LastRank.FindIndex(x => x.PlayerID == player.PlayerID);
                        if (_selfPreAdventureRankIndex == -1)
                        {
                            // The placeholder has Value 0 and no Items, so it never turns the
                            // reward badge or the self row's reward button on.
                            _selfPreAdventureRank = new Rank();
                            _selfPreAdventureRank.Avatar = player.Avatar;
                            _selfPreAdventureRank.NickName = player.NickName;
                            _selfPreAdventureRank.Value = 0;
                        }
                        else
                        {
                            _selfPreAdventureRank =
                                getAdventureSingleCoinTopResp.Result.LastRank[_selfPreAdventureRankIndex];
                        }

                        // Example: the player is found at LastRank[4] with two Items and IsReceive
                        // 0, so the badge shows. With IsReceive 1, an empty Items list or the
                        // placeholder's null Items, it is hidden.
                        _objHasAdventureReward.SetActive(
                            _selfPreAdventureRank != null && _selfPreAdventureRank.Items != null &&
                            _selfPreAdventureRank.Items.Count > 0 && _selfPreAdventureRank.IsReceive == 0);
                        // The self row always starts on the current period here, matching the
                        // Ranks data set just below.
                        _selfAdventureRankItem.UpdateData(true, _selfCurAdventureRankIndex, _selfCurAdventureRank);
                        // The adapter holds this response's Ranks list itself, so later changes to
                        // those Rank objects appear on the next refresh.
                        _listAdapterAdventure.SetData(getAdventureSingleCoinTopResp.Result.Ranks);
                        if (_view.GetToggleGroupIndex() == 1)
                            _listWidgetAdventure.Repaint();
                        else
                            _listWidgetAdventure.Refresh();
                    }
                }, _view, false);

            var getFCoinTopReq = new GetFightCoinTopReq();
            FarmHttp.PostData<GetFightCoinTopResp>(FarmUrl.GetFightCoinTop, getFCoinTopReq,
                (err, getFightCoinTopResp) =>
                {
                    if (err != null)
                        return;
                    if (getFightCoinTopResp.ErrorCode == ErrorCode.Success)
                    {
                        _getFightCoinTopResp = getFightCoinTopResp;
                        // Same visibility rule as the adventure tab, driven by the
                        // FightLeaderboard value.
                        if (_animalState == 1)
                        {
                            _btnPreAnimal.gameObject.SetActive(true);
                            _btnCurAnimal.gameObject.SetActive(false);
                        }
                        else
                        {
                            for (int i = 0; i < _animalObjs.Count; i++)
                            {
                                _animalObjs[i].SetActive(false);
                            }
                        }

                        var player = CacheManager.GetData<Player>();
                        _selfCurAnimalRankIndex =
                            getFightCoinTopResp.Result.Ranks.FindIndex(x => x.PlayerID == player.PlayerID);
                        if (_selfCurAnimalRankIndex == -1)
                        {
                            _selfCurAnimalRank = new Rank();
                            _selfCurAnimalRank.Avatar = player.Avatar;
                            _selfCurAnimalRank.NickName = player.NickName;
                            // The off-list placeholder takes the score from CurPlayerFightCoin, as
                            // in the adventure callback.
                            _selfCurAnimalRank.Value = getFightCoinTopResp.Result.CurPlayerFightCoin;
                        }
                        else
                        {
                            _selfCurAnimalRank = getFightCoinTopResp.Result.Ranks[_selfCurAnimalRankIndex];
                        }

                        _selfPreAnimalRankIndex =
                            getFightCoinTopResp.Result.LastRank.FindIndex(x => x.PlayerID == player.PlayerID);
                        if (_selfPreAnimalRankIndex == -1)
                        {
                            _selfPreAnimalRank = new Rank();
                            _selfPreAnimalRank.Avatar = player.Avatar;
                            _selfPreAnimalRank.NickName = player.NickName;
                            _selfPreAnimalRank.Value = 0;
                        }
                        else
                        {
                            _selfPreAnimalRank =
                                getFightCoinTopResp.Result.LastRank[_selfPreAnimalRankIndex];
                        }

                        // Same badge rule as for adventure, applied to the previous fight entry.
                        _objHasAnimalReward.SetActive(
                            _selfPreAnimalRank != null && _selfPreAnimalRank.Items != null &&
                            _selfPreAnimalRank.Items.Count > 0 && _selfPreAnimalRank.IsReceive == 0);
                        _selfAnimalRankItem.UpdateData(true, _selfCurAnimalRankIndex, _selfCurAnimalRank);
                        _listAdapterAnimal.SetData(getFightCoinTopResp.Result.Ranks);
                        if (_view.GetToggleGroupIndex() == 2)
                            _listWidgetAnimal.Repaint();
                        else
                            _listWidgetAnimal.Refresh();
                    }
                }, _view, false);
            // Red package entries are copied into Rank objects so the wealth adapter and item
            // types can render them. Yuan becomes Value, and entries carry no Items.
            var getTreasureSortReq = new GetTreasureSortReq();
            FarmHttp.PostData<GetTreasureSortResp>(FarmUrl.GetTreasureSort, getTreasureSortReq,
                (err, getTreasureSortResp) =>
                {
                    if (err != null)
                    {
                        return;
                    }

                    if (getTreasureSortResp.ErrorCode == ErrorCode.Success)
                    {
                        var sorts = new List<Rank>();

                        // An empty data list yields an empty ranking rather than an error.
                        for (int i = 0; i < getTreasureSortResp.data.Count; i++)
                        {
                            var sort = new Rank();
                            var ps = getTreasureSortResp.data[i];
                            sort.PlayerID = ps.PlayerID;
                            sort.Avatar = ps.Avatar;
                            sort.NickName = ps.NickName;
                            sort.Value = ps.Yuan;
                            sorts.Add(sort);
                        }

                        _listAdapterRedpackage.SetData(sorts);
                        if (_view.GetToggleGroupIndex() == 3)
                            _listWidgetRedpackage.Repaint();
                        else
                            _listWidgetRedpackage.Refresh();
                    }
                }, _view, false);
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
        }

        public void OnCloseClick()
        {
            // The module is closed by the name "Rank" through the framework.
            CloseModule("Rank");
        }

        /// <summary>
        /// Any index other than 0, 1 or 2 falls to the red package list. Tabs 1 and 2 are reset to
        /// the current period each time they are selected: buttons, self row and list data are all
        /// restored, so an earlier Pre choice is not kept.
        /// </summary>
        public void OnToggleGroupViewsChange(int index)
        {
            if (index == 0)
            {
                _listWidgetWealth.Repaint();
            }
            else if (index == 1)
            {
                if (_adventureState == 1)
                {
                    _btnPreAdventure.gameObject.SetActive(true);
                    _btnCurAdventure.gameObject.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < _adventureObjs.Count; i++)
                    {
                        _adventureObjs[i].SetActive(false);
                    }
                }

                _selfAdventureRankItem.UpdateData(true, _selfCurAdventureRankIndex, _selfCurAdventureRank);

                // Before the response arrives, the adapter keeps the null set in OnOpen and the
                // list draws nothing.
                if (_getAdventureCoinTopResp != null)
                {
                    _listAdapterAdventure.SetData(_getAdventureCoinTopResp.Result.Ranks);
                }

                _listWidgetAdventure.Repaint();
            }
            else if (index == 2)
            {
                if (_animalState == 1)
                {
                    _btnPreAnimal.gameObject.SetActive(true);
                    _btnCurAnimal.gameObject.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < _animalObjs.Count; i++)
                    {
                        _animalObjs[i].SetActive(false);
                    }
                }

                // The self fields may still be defaults, with index 0 and a null Rank, if the
                // response has not arrived. UpdateData then changes nothing on screen.
                _selfAnimalRankItem.UpdateData(true, _selfCurAnimalRankIndex, _selfCurAnimalRank);
                if (_getFightCoinTopResp != null)
                {
                    _listAdapterAnimal.SetData(_getFightCoinTopResp.Result.Ranks);
                }

                _listWidgetAnimal.Repaint();
            }
            else
            {
                _listWidgetRedpackage.Repaint();
            }
        }

        /// <summary>
        /// Called back from reward list items through the presenter. It fills the shared popup with
        /// the given items and shows it.
        /// </summary>
        public void OnRankRewardClick(List<Item> items)
        {
            _rewardView.SetRewards(items);
            _rewardView.Show();
        }

        /// <summary>
        /// Claims the previous-period adventure reward. The request Type differs from the animal
        /// claim, which sends 3. This relies on the adventure response already being cached and the
        /// player being present in its LastRank.
        /// </summary>
        public void OnSelfAdventureRewardClick()
        {
            var req = new ReceiveTopAwardReq();
            req.Type = 7;

            FarmHttp.PostData<ReceiveTopAwardResp>(FarmUrl.ReceiveTopAward, req,
                (err, receiveTopAwardResp) =>
                {
                    if (err != null)
                        return;

                    if (receiveTopAwardResp.ErrorCode == ErrorCode.Success)
                    {
                        var player = CacheManager.GetData<Player>();
                        // The index is looked up again in the cached LastRank rather than read
                        // from _selfPreAdventureRankIndex.
                        var index =
                            _getAdventureCoinTopResp.Result.LastRank.FindIndex(x => x.PlayerID == player.PlayerID);
                        var rank = _getAdventureCoinTopResp.Result.LastRank[index];
                        // The cached Rank is changed in place. When the player was found in
                        // OnOpen, _selfPreAdventureRank refers to this same object, so later Pre
                        // clicks also show the claimed state.
                        rank.IsReceive = 1;
                        var bundle = new Bundle();
                        bundle.StringValue = "奖励已发放至邮箱。";
                        // Posts a toast with a fixed message. The change.rankSign event carries
                        // "adventure" so its listeners can tell which board changed.
                        EventManager.Post("Toast", bundle);
                        _objHasAdventureReward.SetActive(false);
                        var bundle1 = new Bundle();
                        bundle1.StringValue = "adventure";
                        EventManager.Post("change.rankSign", bundle1);
                        // Refresh redraws the rows from the adapter's data, including the entry
                        // changed above.
                        _listWidgetAdventure.Refresh();
                        // The self row is shown in previous-period mode, because the claim
                        // concerns LastRank.
                        _selfAdventureRankItem.UpdateData(false, index, rank);
                    }
                    else
                    {
                        FarmHttp.ShowError(receiveTopAwardResp);
                    }
                }, _view, true);
        }

        /// <summary>
        /// Mirror of the adventure claim for the fight ranking, sending Type 3 and tagging the sign
        /// event with "fight".
        /// </summary>
        public void OnSelfAnimalRewardClick()
        {
            var req = new ReceiveTopAwardReq();
            req.Type = 3;
            FarmHttp.PostData<ReceiveTopAwardResp>(FarmUrl.ReceiveTopAward, req,
                (err, receiveTopAwardResp) =>
                {
                    if (err != null)
                        return;

                    if (receiveTopAwardResp.ErrorCode == ErrorCode.Success)
                    {
                        var player = CacheManager.GetData<Player>();
                        var index = _getFightCoinTopResp.Result.LastRank.FindIndex(x => x.PlayerID == player.PlayerID);
                        // As in the adventure claim, this changes the cached entry shared with
                        // _selfPreAnimalRank when the player was found.
                        var rank = _getFightCoinTopResp.Result.LastRank[index];
                        rank.IsReceive = 1;
                        var bundle = new Bundle();
                        bundle.StringValue = "奖励已发放至邮箱。";
                        EventManager.Post("Toast", bundle);
                        _objHasAnimalReward.SetActive(false);
                        var bundle1 = new Bundle();
                        bundle1.StringValue = "fight";
                        EventManager.Post("change.rankSign", bundle1);
                        _listWidgetAnimal.Refresh();
                        _selfAnimalRankItem.UpdateData(false, index, rank);
                    }
                    else
                    {
                        FarmHttp.ShowError(receiveTopAwardResp);
                    }
                }, _view, true);
        }

        /// <summary>
        /// Switches the animal tab to the previous period and offers Cur to switch back. If no
        /// response is cached, the buttons still swap but the list keeps its current data.
        /// </summary>
        private void OnRankAnimalPreClick()
        {
            _btnCurAnimal.gameObject.SetActive(true);
            _btnPreAnimal.gameObject.SetActive(false);
            if (_getFightCoinTopResp != null)
            {
                _listAdapterAnimal.SetData(_getFightCoinTopResp.Result.LastRank);
            }

            _listWidgetAnimal.Refresh();
            // The cached previous index and entry drive the self row, so a negative index shows
            // the previous-period off-list layout.
            _selfAnimalRankItem.UpdateData(false, _selfPreAnimalRankIndex, _selfPreAnimalRank);
        }

        /// <summary>
        /// Switches back to the current period. The button states are the reverse of the Pre
        /// handler.
        /// </summary>
        private void OnRankAnimalCurClick()
        {
            _btnCurAnimal.gameObject.SetActive(false);
            _btnPreAnimal.gameObject.SetActive(true);
            if (_getFightCoinTopResp != null)
            {
                _listAdapterAnimal.SetData(_getFightCoinTopResp.Result.Ranks);
            }

            _listWidgetAnimal.Refresh();
            _selfAnimalRankItem.UpdateData(true, _selfCurAnimalRankIndex, _selfCurAnimalRank);
        }

        /// <summary>
        /// Adventure counterpart of the animal Pre handler, using the LastRank of the cached
        /// adventure response.
        /// </summary>
        private void OnRankAdventurePreClick()
        {
            _btnCurAdventure.gameObject.SetActive(true);
            _btnPreAdventure.gameObject.SetActive(false);
            if (_getAdventureCoinTopResp != null)
            {
                _listAdapterAdventure.SetData(_getAdventureCoinTopResp.Result.LastRank);
            }

            _listWidgetAdventure.Refresh();
            _selfAdventureRankItem.UpdateData(false, _selfPreAdventureRankIndex, _selfPreAdventureRank);
        }

        /// <summary>
        /// Restores the current adventure ranking and the self row stored when the response
        /// arrived.
        /// </summary>
        private void OnRankAdventureCurClick()
        {
            _btnCurAdventure.gameObject.SetActive(false);
            _btnPreAdventure.gameObject.SetActive(true);
            if (_getAdventureCoinTopResp != null)
            {
                _listAdapterAdventure.SetData(_getAdventureCoinTopResp.Result.Ranks);
            }

            _listWidgetAdventure.Refresh();
            _selfAdventureRankItem.UpdateData(true, _selfCurAdventureRankIndex, _selfCurAdventureRank);
        }
    }

    /// <summary>
    /// Wraps the player's own row under an ItemSelf node. The presenter subscribes to btnReward
    /// directly to handle reward claims.
    /// </summary>
    public class SelfRankItem
    {
        public Button btnReward;
        public Transform transform;
        private Text _labelName;
        private Text _labelValue;
        private Image _spriteIcon;
        private Rank _data;
        private Image _imgRank;
        private Framework.Core.UI.UISwitchLayout _switchRank;
        private Framework.Core.UI.UISwitchLayout _switchReward;
        private Transform _nodeRoot;

        /// <summary>
        /// Every child path is resolved under the Content node. A missing node or component throws
        /// here, at construction.
        /// </summary>
        public SelfRankItem(Transform transform)
        {
            this.transform = transform;
            _nodeRoot = this.transform.Find("Content");
            _labelName = _nodeRoot.Find("LabelName").GetComponent<Text>();
            _labelValue = _nodeRoot.Find("LabelScore").GetComponent<Text>();
            _spriteIcon = _nodeRoot.Find("SpriteMask/Sprite").GetComponent<Image>();
            _switchRank = _nodeRoot.Find("NodeRank").GetComponent<Framework.Core.UI.UISwitchLayout>();
            _imgRank = _nodeRoot.Find("NodeRank/Image").GetComponent<Image>();
            _switchReward = _nodeRoot.Find("Reward").GetComponent<Framework.Core.UI.UISwitchLayout>();
            btnReward = _nodeRoot.Find("Reward/BtnReward").GetComponent<Button>();
        }

        /// <summary>
        /// rank is the 0-based list index, or negative when the player is off the list. A null data
        /// argument leaves everything as it was.
        /// </summary>
        public void UpdateData(bool isCurrent, int rank, Rank data)
        {
            if (data != null)
            {
                _data = data;
                _labelName.text = data.NickName;
                _labelValue.text = data.Value.ToString();
                // Example: rank 1 selects layout 1. rank -1 selects layout 4 for the current
                // period and 5 for the previous one. rank 9 selects layout 3 and loads
                // Textures/Rank/10, shown at 0.7 scale.
                if (rank >= 0 && rank <= 2)
                {
                    _switchRank.activeIndex = rank;
                }
                else if (rank < 0)
                {
                    if (isCurrent)
                        _switchRank.activeIndex = 4;
                    else
                        _switchRank.activeIndex = 5;
                }
                else
                {
                    _switchRank.activeIndex = 3;
                    var s = ResManager.Instance.Load<Sprite>($"Textures/Rank/{rank + 1}");
                    _imgRank.sprite = s;
                    _imgRank.transform.localScale = 0.7f * Vector3.one;
                    // SetNativeSize is applied after the sprite change, so the image takes that
                    // sprite's own size before the 0.7 scale on its transform.
                    _imgRank.SetNativeSize();
                }

                if (data.Items != null && data.Items.Count > 0)
                {
                    _switchReward.gameObject.SetActive(true);
                    // IsReceive is used directly as the layout index, so values 0 and 1 pick
                    // between the reward button's two states.
                    _switchReward.activeIndex = data.IsReceive;
                }
                else
                {
                    _switchReward.gameObject.SetActive(false);
                }

                // The avatar loads through a callback. If no sprite comes back, the icon shown
                // before is kept.
                FarmTool.LoadHeadIcon(data.Avatar, (sprite) =>
                {
                    if (sprite)
                    {
                        _spriteIcon.sprite = sprite;
                    }
                });
            }
        }
    }

    /// <summary>
    /// Adapter shared by the wealth and red package lists. It holds a reference to the caller's
    /// list rather than a copy.
    /// </summary>
    public class RankListAdapter : IUIListAdapter<RankListItem>
    {
        private List<Rank> _data;

        /// <summary>
        /// A null argument is allowed and is reported as an empty list.
        /// </summary>
        public void SetData(List<Rank> _data)
        {
            this._data = _data;
        }

        public int GetElementCount()
        {
            if (_data == null)
            {
                return 0;
            }

            return _data.Count;
        }

        public RankListItem OnElementBind(RectTransform transform)
        {
            var entity = new RankListItem();
            entity.Init(transform);
            return entity;
        }

        public void OnElementRepaint(int index, RankListItem element)
        {
            element.Repaint();
        }

        /// <summary>
        /// Only called with indexes below GetElementCount, so _data is non-null whenever rows
        /// exist.
        /// </summary>
        public void OnElementUpdate(int index, RankListItem element)
        {
            element.UpdateData(_data[index]);
        }
    }
}
