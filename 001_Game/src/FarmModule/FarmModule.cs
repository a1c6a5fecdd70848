/*
 * Drives the farm screen. OnLoad builds the views and sounds once. Each OnOpen then wires event
 * listeners, loads the seed bag, the player's own farm and the theft log, and renders the player
 * header. View callbacks arrive through the presenter methods and become FarmHttp requests, whose
 * callbacks update the cached Player, Farm and item data and redraw the views. The fields
 * _currentPlayer, _currentFarm and _currentFarmlands hold whichever farm is on screen, the own one
 * or a visited one, and most handlers branch on whether that farm's player is the cached own
 * player. Popups are bracketed by "change.effect" posts, which a depth counter uses to switch the
 * farm's effects off and back on.
 */
using System;
using System.Collections.Generic;
using Framework.Core;
using Framework.Native.TTAd;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace Game.FarmModule
{
    /// <summary>
    /// Presenter for FarmView and its child views. OnLoad must run before OnOpen. OnOpen and
    /// OnClose bracket each visit, and the public On...Click methods are the callbacks the views
    /// invoke.
    /// </summary>
    public class FarmModule : Module, IFarmPresenter, IFarmViewPresenter
    {
        /// <summary>
        /// Main farm view, created in OnLoad. It is also passed as the last argument of every
        /// FarmHttp.PostData call in this class.
        /// </summary>
        private FarmView _view;

        private UserView _userView;

        private StealView _stealView;

        private StealRecordView _stealRecordView;

        private FarmTopView _farmTopView;

        private DetailCropView _detailCropView;

        private VideoView _videoView;

        /// <summary>
        /// 当前种子页码
        /// </summary>
        private int _seedPageIndex;

        /// <summary>
        /// 种子每页数量
        /// </summary>
        private int _seedPageItemCount;

        /// <summary>
        /// 当前的种子数据
        /// </summary>
        private List<Item> _seedData;

        /// <summary>
        /// 当前偷取时间倒计时协程
        /// </summary>
        private System.Collections.IEnumerator _countStealSchedule;

        /// <summary>
        /// 当前偷取列表刷新倒计时协程
        /// </summary>
        private System.Collections.IEnumerator _refreshSchedule;

        /// <summary>
        /// 偷取列表刷新时间，默认4秒刷新一次
        /// </summary>
        private int _refreshInterval = 4;

        /// <summary>
        /// 偷取列表刷新时间戳
        /// </summary>
        private long _refreshTime;

        /// <summary>
        /// 是否已经显示过收获特效
        /// </summary>
        private bool _isAlreadyShowGains;

        /// <summary>
        /// 当前页码，也是请求时的Page
        /// </summary>
        private int _nowPage = 1;

        /// <summary>
        /// Last page of the theft log fetched from ListStealLog (page 1, 30 entries). It is
        /// compared with, and written to, the PlayerPrefs copy stored under "StealInfo" plus the
        /// own player ID.
        /// </summary>
        private List<LogStealCrop> _listStealRecord;

        /// <summary>
        /// 预览种植的农田索引
        /// </summary>
        private List<int> _previewPlantFarmlandIndexs = new List<int>();

        /// <summary>
        /// Set only when InitStealRecord succeeds, and reset to false by OnOpen. The InitDog
        /// coroutine waits on it so the dog's notice flag is read after the theft-log red dot has
        /// been decided.
        /// </summary>
        private bool isInitStealRecord = false;

        /// <summary>
        /// Owns the dog on the map. Its press adapter opens the DetailDog module, its notice button
        /// opens the theft log, and its feed button calls OnBtnFeedClick.
        /// </summary>
        private DogController _dogController;

        /// <summary>
        /// State of the farm on screen. For the own farm, InitSelfFarm fills it from CacheManager
        /// or from a GetFarm response; for a visited farm, OnStealItemClick and OnNextPlayerClick
        /// replace it with the server response. Positions in _currentFarmlands are view slot
        /// indexes, which equal LandNo minus one.
        /// </summary>
        private Farm _currentFarm;
        private Player _currentPlayer;
        private List<FarmLand> _currentFarmlands;

        /// <summary>
        /// True only while the new-player planting guide is showing. The first seed touch clears it
        /// and closes the Guide module.
        /// </summary>
        private bool _isGuidePlant;

        //副作用相关
        private int _effectDeep;

        public FarmModule()
            : base()
        {

        }

        /// <summary>
        /// Runs once per load. It loads four audio clips and five view entities, creates the
        /// sub-views and the dog controller, and hooks their callbacks. The lambdas built here read
        /// the _current... fields when the event fires, so they follow whichever farm is shown at
        /// that moment.
        /// </summary>
        public override void OnLoad(Bundle bundle)
        {
            AudioManager.Instance.LoadAudioClip("Audios/bgm_square_1", "Audios/bgm_square_1");
            AudioManager.Instance.LoadAudioClip("Audios/gainplant", "Audios/gainplant");
            AudioManager.Instance.LoadAudioClip("Audios/dogunuse", "Audios/dogunuse");
            AudioManager.Instance.LoadAudioClip("Audios/dogbite", "Audios/dogbite");

            // FarmView is the root for UserView, VideoView and the dog. Those three are bound to
            // child nodes of this entity rather than loaded as separate view entities, which is
            // why OnUnload does not unload them by name.
            RectTransform viewEntity = ViewManager.Instance.LoadViewEntity("FarmView");
            _view = new FarmView(viewEntity, this);
            _view.BindPresenter(this);

            Transform userInfo = _view.transform.Find("Content/UserInfo");
            _userView = new UserView();
            _userView.BindWidget(userInfo);
            _userView.onCoinAddClick = OnCoinAddClick;
            _userView.onRedStoneAddClick = OnRedStoneAddClick;
            _userView.onUserHeadClick = OnUserHeadClick;
            _userView.onUserVipClick = OnUserVipClick;

            _videoView = new VideoView();
            _videoView.BindWidget(_view.transform.Find("Content/VideoView"));
            _videoView.Hide();
            _videoView.OnVideoClick = OnVideoReceiveClick;

            Transform dogRoot = _view.transform.Find("Content/Map/Content/DogRoot");
            _dogController = new DogController();
            _dogController.Init(dogRoot);
            _dogController.OnBtnNoticeClick = OnStealRecordClick;
            _dogController.btnFeed.onClick.AddListener(OnBtnFeedClick);

            // The top, steal, steal-record and crop-detail views are separate entities. Each binds
            // this module as its presenter, so their buttons call the public On...Click methods
            // below.
            RectTransform viewTop = ViewManager.Instance.LoadViewEntity("FarmTopView");
            _farmTopView = new FarmTopView(viewTop);
            _farmTopView.BindPresenter(this);

            RectTransform viewSteal = ViewManager.Instance.LoadViewEntity("StealView");
            _stealView = new StealView(viewSteal);
            _stealView.BindPresenter(this);

            RectTransform viewStealRecord = ViewManager.Instance.LoadViewEntity("StealRecordView");
            _stealRecordView = new StealRecordView(viewStealRecord);
            _stealRecordView.BindPresenter(this);

            RectTransform viewDetailCrop = ViewManager.Instance.LoadViewEntity("DetailCropView");
            _detailCropView = new DetailCropView(viewDetailCrop);
            _detailCropView.BindPresenter(this);

            // Holding the dog opens DetailDog with the shown farm's dog number and expiry. IsSelf
            // compares the shown farm's owner with the cached own player, so it is false while
            // visiting. The effect post of 0 here is balanced by the post of 1 on pointer up,
            // which also closes DetailDog.
            _dogController.pointerDownUpAdapter.onPointerDown = (PointerEventData eventData) =>
            {
                Bundle effectEventBundle = new Bundle();
                effectEventBundle.IntValue = 0;
                EventManager.Post("change.effect", effectEventBundle);

                Player self = CacheManager.GetData<Player>();
                Bundle showDetailBundle = new Bundle();
                showDetailBundle.objectDict["Dog"] = _currentFarm.Dog;
                showDetailBundle.objectDict["DogExpried"] = _currentFarm.DogExpried;
                showDetailBundle.objectDict["Used"] = true;
                showDetailBundle.objectDict["IsSelf"] = (_currentFarm.PlayerID == self.PlayerID);
                OpenModule("DetailDog", showDetailBundle);
            };

            _dogController.pointerDownUpAdapter.onPointerUp = (PointerEventData eventData) =>
            {
                Bundle effectEventBundle = new Bundle();
                effectEventBundle.IntValue = 1;
                EventManager.Post("change.effect", effectEventBundle);

                CloseModule("DetailDog", null);
            };

            // Every farmland slot gets press handlers. The loop index is copied into a local so
            // each lambda captures its own slot number instead of the shared loop variable.
            for (int i = 0; i < _view.farmlandItems.Count; i++)
            {
                FarmlandItem item = _view.farmlandItems[i];
                int index = i;
                item.pointerDownUpAdapter.onPointerDown = (PointerEventData eventData) =>
                {
                    // The effect post is sent before any early return. Every press therefore
                    // lowers the effect depth, and the unconditional post in onPointerUp always
                    // restores it.
                    Bundle effectEventBundle = new Bundle();
                    effectEventBundle.IntValue = 0;
                    EventManager.Post("change.effect", effectEventBundle);

                    // Presses before any farm data has arrived, or on a slot past the end of the
                    // land list, do nothing except the effect post.
                    if (_currentFarmlands == null)
                    {
                        return;
                    }
                    if (index >= _currentFarmlands.Count)
                    {
                        return;
                    }

                    FarmLand farmLand = _currentFarmlands[index];
                    if (farmLand == null || farmLand.CropNo <= 0)
                    {
                        return;
                    }

                    // The detail popup appears only for a planted land whose EndTime is still in
                    // the future. An empty land, or a crop that has reached its end time, shows
                    // nothing.
                    long currentTimeTicks = DateTime.Now.Ticks;
                    if (currentTimeTicks >= farmLand.EndTime.Ticks)
                    {
                        return;
                    }

                    _detailCropView.ShowAsNoMask();
                    _detailCropView.SetData(farmLand);
                };

                item.pointerDownUpAdapter.onPointerUp = (PointerEventData eventData) =>
                {
                    _detailCropView.Hide();

                    Bundle effectEventBundle = new Bundle();
                    effectEventBundle.IntValue = 1;
                    EventManager.Post("change.effect", effectEventBundle);
                };
            }
        }

        /// <summary>
        /// Releases exactly the four clips and five view entities that OnLoad created.
        /// </summary>
        public override void OnUnload(Bundle bundle)
        {
            AudioManager.Instance.UnloadAudioClip("Audios/bgm_square_1");
            AudioManager.Instance.UnloadAudioClip("Audios/gainplant");
            AudioManager.Instance.UnloadAudioClip("Audios/dogunuse");
            AudioManager.Instance.UnloadAudioClip("Audios/dogbite");

            ViewManager.Instance.UnloadViewEntity("FarmView");
            ViewManager.Instance.UnloadViewEntity("FarmTopView");
            ViewManager.Instance.UnloadViewEntity("StealView");
            ViewManager.Instance.UnloadViewEntity("StealRecordView");
            ViewManager.Instance.UnloadViewEntity("DetailCropView");
        }

        /// <summary>
        /// Starts a visit. Listeners are registered, _effectDeep is reset to 0 and the view is
        /// shown. The seed page and the own farm are loaded, possibly asynchronously, and the
        /// header is rendered. The theft log is requested last, and InitDog waits for that request.
        /// The "change.effect" listener is registered after the guide opens, so the guide's own
        /// effect posts do not reach the counter.
        /// </summary>
        public override void OnOpen(Bundle bundle)
        {
            AudioManager.Instance.PlayBgm("Audios/bgm_square_1");

            EventManager.Register("update.sign", SetWareSign);
            EventManager.Register("change.seed", OnSeedDataChange);
            EventManager.Register("change.dog", OnDogChange);
            EventManager.Register("change.dog.time", OnDogTimeChange);

            // Each visit starts with effects enabled and the theft log marked as not loaded,
            // whatever state the previous visit ended in.
            _effectDeep = 0;
            isInitStealRecord = false;

            _view.ShowAsNoMask();

            // The cached bag is used when PlayerInfo already holds items. Otherwise the bag is
            // fetched first; on a network error the seed page stays unfilled, and on a server
            // error the error is shown instead.
            if (PlayerInfo.HasItems())
            {
                InitSeed();
            }
            else
            {
                ShowMyBagReq request = new ShowMyBagReq();
                FarmHttp.PostData<ShowMyBagResp>(FarmUrl.ShowMyBag, request, (string err, ShowMyBagResp showMyBagResp) =>
                {
                    if (err != null)
                    {
                        return;
                    }

                    if (showMyBagResp.ErrorCode == ErrorCode.Success)
                    {
                        PlayerInfo.InitItems(showMyBagResp.Items);
                        InitSeed();
                    }
                    else
                    {
                        FarmHttp.ShowError(showMyBagResp);
                    }
                }, _view);
            }

            //刷新收获特效状态
            _isAlreadyShowGains = false;

            //如果是新登录的话，那么显示引导
            InitSelfFarm();

            LoginResp loginResp = CacheManager.GetData<LoginResp>();
            // Only a new account gets the planting guide. The seed panel is opened and its scroll
            // view is handed to the Guide module; the flag set here lets OnSeedItemTouchStart
            // close the guide.
            if (loginResp != null && loginResp.IsNew)
            {
                _isGuidePlant = true;
                _view.SetSeedViewVisible(true);

                Bundle guideBundle = new Bundle();
                guideBundle.StringValue = "Plant";
                guideBundle.ObjectValue = _view.GetSeedScrollView();
                guideBundle.Callback = () => { };
                OpenModule("Guide", guideBundle);
            }

            //剩余监听
            EventManager.Register("change.redStone", OnRedStoneChange);
            EventManager.Register("change.coin", OnCoinChange);
            EventManager.Register("change.effect", OnEffectChange);

            EventManager.Register("change.level", OnLevelChange);
            EventManager.Register("change.player", OnPlayerChange);

            // The ad callbacks point at this instance only while it is open. OnClose sets both
            // back to null.
            TTAdManager.Instance.OnRewardVideoAdLoad = OnRewardVideoAdLoad;
            TTAdManager.Instance.OnRewardVideoAdAction = OnRewardVideoAdCallback;

            //渲染玩家信息（这是自己的农场，出现在这里的玩家信息都是玩家自己的）
            Player player = CacheManager.GetData<Player>();
            // The header shows the cached own player and records it as _currentPlayer. The avatar
            // loads asynchronously, and a null sprite keeps the previous icon.
            if (player != null)
            {
                _currentPlayer = player;
                _userView.SetCoin(player.Coin);
                _userView.SetRedStone(player.Gold);
                _userView.SetName(player.NickName);
                _userView.SetId(string.Format("ID: {0}", player.PlayerID));
                _userView.SetLevel(player.Level);
                FarmTool.LoadHeadIcon(player.Avatar, (Sprite sprite) =>
                {
                    if (sprite != null)
                    {
                        _userView.SetIcon(sprite);
                    }
                });
                _userView.SetVip(player.VipLevel);
            }

            //红点
            Dictionary<int, bool> dict = WareData.Instance.CompareData();
            Bundle wareBundle = new Bundle();
            wareBundle.boolValue = false;
            for (int i = 0; i < WareData.Instance.key.Length; i++)
            {
                bool flag = dict[WareData.Instance.key[i]];
                if (flag)
                {
                    wareBundle.boolValue = true;
                }
            }
            SetWareSign(wareBundle);

            // Fetches the theft log. Its success sets isInitStealRecord, which lets the waiting
            // InitDog coroutine proceed.
            InitStealRecord();
        }

        /// <summary>
        /// Undoes OnOpen: it unregisters the same nine listeners, hides the view, stops the dog and
        /// both countdown coroutines, and clears the ad callbacks.
        /// </summary>
        public override void OnClose(Bundle bundle)
        {
            EventManager.UnRegister("update.sign", SetWareSign);
            EventManager.UnRegister("change.seed", OnSeedDataChange);
            EventManager.UnRegister("change.dog", OnDogChange);
            EventManager.UnRegister("change.dog.time", OnDogTimeChange);

            EventManager.UnRegister("change.effect", OnEffectChange);

            EventManager.UnRegister("change.redStone", OnRedStoneChange);
            EventManager.UnRegister("change.coin", OnCoinChange);
            EventManager.UnRegister("change.level", OnLevelChange);
            EventManager.UnRegister("change.player", OnPlayerChange);

            _view.Hide();

            _dogController.StopDogAction();

            //停止当前偷取倒计时
            if (_countStealSchedule != null)
            {
                StopCoroutine(_countStealSchedule);
                _countStealSchedule = null;
            }

            //停止当前偷取刷新倒计时
            if (_refreshSchedule != null)
            {
                StopCoroutine(_refreshSchedule);
                _refreshSchedule = null;
            }

            //进入之前没有log列表
            Player self = CacheManager.GetData<Player>();
            if (!PlayerPrefs.HasKey("StealInfo" + self.PlayerID))
            {
                SaveStealInfoToLocal();
            }
            //解除监听
            TTAdManager.Instance.OnRewardVideoAdLoad = null;
            TTAdManager.Instance.OnRewardVideoAdAction = null;
        }

        /// <summary>
        /// Requests page 1 of the theft log (30 entries) and stores it. It lights the record red
        /// dot when CompareStealRecord finds an entry missing from the stored copy. On a server
        /// error code it calls itself again before showing the error, so requests continue until a
        /// success; on a network error the flag stays false.
        /// </summary>
        private void InitStealRecord()
        {
            ListStealLogReq request = new ListStealLogReq
            {
                PageNo = 1,
                PageSize = 30
            };
            FarmHttp.PostData<ListStealLogResp>(FarmUrl.ListStealLog, request, (string err, ListStealLogResp listStealLogResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (listStealLogResp.ErrorCode == ErrorCode.Success)
                {
                    _listStealRecord = listStealLogResp.List;
                    _view._stealRecordSign.SetActive(CompareStealRecord());
                    isInitStealRecord = true;
                }
                else
                {
                    InitStealRecord();
                    FarmHttp.ShowError(listStealLogResp);
                }
            }, _view);
        }

        /// <summary>
        /// 对比记录
        /// </summary>
        private bool CompareStealRecord()
        {
            Player self = CacheManager.GetData<Player>();
            List<LogStealCrop> temp = JsonMapper.ToObject<List<LogStealCrop>>(PlayerPrefs.GetString("StealInfo" + self.PlayerID));
            if (temp == null || _listStealRecord == null || _listStealRecord.Count == 0)
            {
                return false;
            }
            bool isChange = false;
            for (int i = 0; i < _listStealRecord.Count; i++)
            {
                var existST = temp.Find(x => x.Description == _listStealRecord[i].Description && x.PlantID == _listStealRecord[i].PlantID
                  && x.Remain == _listStealRecord[i].Remain && x.PlayerID == _listStealRecord[i].PlayerID
                  && x.LogID == _listStealRecord[i].LogID && x.ThiefID == _listStealRecord[i].ThiefID);

                if (existST == null)
                {
                    isChange = true;
                    break;
                }
            }
            return isChange;
        }

        /// <summary>
        /// 存储记录到本地
        /// </summary>
        private void SaveStealInfoToLocal()
        {
            string stealInfoJson = string.Empty;

            Player self = CacheManager.GetData<Player>();
            if (_listStealRecord == null || _listStealRecord.Count == 0)
            {
                ListStealLogReq request = new ListStealLogReq()
                {
                    PageNo = 1,
                    PageSize = 30
                };
                FarmHttp.PostData<ListStealLogResp>(FarmUrl.ListStealLog, request, (string err, ListStealLogResp listStealLogResp) =>
                {
                    if (err != null)
                    {
                        return;
                    }

                    if (listStealLogResp.ErrorCode == ErrorCode.Success)
                    {
                        _listStealRecord = listStealLogResp.List;
                        stealInfoJson = JsonMapper.ToJson(listStealLogResp.List);
                        PlayerPrefs.SetString("StealInfo" + self.PlayerID, stealInfoJson);
                    }
                    else
                    {
                        FarmHttp.ShowError(listStealLogResp);
                    }
                }, _view);

            }
            else
            {
                stealInfoJson = JsonMapper.ToJson(_listStealRecord);
                PlayerPrefs.SetString("StealInfo" + self.PlayerID, stealInfoJson);
            }
        }

        private void SetWareSign(Bundle bundle)
        {
            _view._nodeSign.SetActive(bundle.boolValue);
        }

        /// <summary>
        /// While another player is shown, the header's head and VIP icons do nothing because their
        /// callbacks are cleared. OnPlayerChange restores them when the own player is shown again.
        /// </summary>
        private void SetHeadClickActive(bool active)
        {
            if (active)
            {
                _userView.onUserVipClick = OnUserVipClick;
                _userView.onUserHeadClick = OnUserHeadClick;
            }
            else
            {
                _userView.onUserVipClick = null;
                _userView.onUserHeadClick = null;
            }
        }

        #region 副作用

        /// <summary>
        /// _effectDeep counts open overlays as negative steps: IntValue 1 adds one, any other value
        /// subtracts one, and effects show only at exactly 0. Example: two popups each post 0
        /// (depth -2); closing one posts 1 (depth -1, effects still hidden); closing the other
        /// returns to 0. Every 0 post therefore needs a matching 1 post.
        /// </summary>
        private void OnEffectChange(Bundle bundle)
        {
            _effectDeep += bundle.IntValue == 1 ? 1 : -1;
            UpdateEffect();
        }

        private void UpdateEffect()
        {
            _view.SetEffectActive(_effectDeep == 0);
        }

        #endregion

        #region 玩家信息

        /// <summary>
        /// These three handlers ignore their bundle and re-read the cached Player. Callers
        /// therefore change the Player object first and then post the event, as the harvest, steal
        /// and ad code below do.
        /// </summary>
        private void OnRedStoneChange(Bundle bundle)
        {
            Player self = CacheManager.GetData<Player>();
            _userView.SetRedStone(self.Gold);
        }

        private void OnCoinChange(Bundle bundle)
        {
            Player self = CacheManager.GetData<Player>();
            _userView.SetCoin(self.Coin);
        }

        private void OnLevelChange(Bundle bundle)
        {
            Player self = CacheManager.GetData<Player>();
            _userView.SetLevel(self.Level);
        }

        /// <summary>
        /// Re-renders the header for the player carried in ObjectValue. For the own player, the ID
        /// line shows the ID and icon clicks are enabled. For anyone else, it shows the Description
        /// of the DogConfig entry whose Dog equals IntValue, and clicks are disabled. A null bundle
        /// or ObjectValue leaves the header unchanged.
        /// </summary>
        private void OnPlayerChange(Bundle bundle)
        {
            if (bundle != null && bundle.ObjectValue != null)
            {
                Player self = CacheManager.GetData<Player>();

                Player player = bundle.ObjectValue as Player;
                _currentPlayer = player;
                _userView.SetName(player.NickName);

                if (self.PlayerID == player.PlayerID)
                {
                    _userView.SetId(string.Format("ID: {0}", player.PlayerID));
                    SetHeadClickActive(true);
                }
                else
                {
                    int dog = bundle.IntValue;
                    DogConfig dogConfig = CacheManager.GetData<DogConfig>();
                    DogItem dogItem = dogConfig.data.Find(x => x.Dog == dog);
                    _userView.SetId(dogItem.Description);
                    SetHeadClickActive(false);
                }
                _userView.SetLevel(player.Level);
                FarmTool.LoadHeadIcon(player.Avatar, (Sprite sprite) =>
                {
                    if (sprite != null)
                    {
                        _userView.SetIcon(sprite);
                    }
                });
                _userView.SetVip(player.VipLevel);
            }
        }

        /// <summary>
        /// The header and purchase buttons post effect 0 before opening their module. This class
        /// posts no matching 1 for these modules.
        /// </summary>
        public void OnUserVipClick()
        {
            Bundle effectEventBundle = new Bundle();
            effectEventBundle.IntValue = 0;
            EventManager.Post("change.effect", effectEventBundle);

            OpenModule("Vip", null);
        }

        public void OnUserHeadClick()
        {
            Bundle effectEventBundle = new Bundle();
            effectEventBundle.IntValue = 0;
            EventManager.Post("change.effect", effectEventBundle);

            // The User module receives whichever player is on screen, but it can only be opened
            // from the own farm, because SetHeadClickActive clears this callback while visiting.
            Bundle bundle = new Bundle();
            bundle.ObjectValue = _currentPlayer;
            OpenModule("User", bundle);
        }

        /// <summary>
        /// The Shop module receives a StringValue: "redStone" here, "coin" from OnCoinAddClick, and
        /// "dog" from the dog-food dialog.
        /// </summary>
        public void OnRedStoneAddClick()
        {
            //打开充值界面
            Bundle effectEventBundle = new Bundle();
            effectEventBundle.IntValue = 0;
            EventManager.Post("change.effect", effectEventBundle);

            Bundle bundle = new Bundle();
            bundle.StringValue = "redStone";
            OpenModule("Shop", bundle);
        }

        public void OnCoinAddClick()
        {
            //打开充值界面
            Bundle effectEventBundle = new Bundle();
            effectEventBundle.IntValue = 0;
            EventManager.Post("change.effect", effectEventBundle);

            Bundle bundle = new Bundle();
            bundle.StringValue = "coin";
            OpenModule("Shop", bundle);
        }

        #endregion

        #region 视频界面

        /// <summary>
        /// Shows the video panel with the count of goods item 1, which the toasts below treat as
        /// video tickets. A missing item shows 0.
        /// </summary>
        public void OnBtnVideoClick()
        {
            Bundle effectEventBundle = new Bundle();
            effectEventBundle.IntValue = 0;
            EventManager.Post("change.effect", effectEventBundle);

            _videoView.Show();
            Item item = PlayerInfo.GetItem(ItemFromId.Goods, 1);
            if (item == null)
            {
                _videoView.SetVideoCardCount(0);
            }
            else
            {
                _videoView.SetVideoCardCount(item.ItemCount);
            }
        }

        /// <summary>
        /// Needs at least one ticket. In the Windows editor the ad SDK is bypassed and the reward
        /// callback is called directly with the reward code, so the reward request path runs
        /// without a device.
        /// </summary>
        public void OnVideoReceiveClick()
        {
            Item item = PlayerInfo.GetItem(ItemFromId.Goods, 1);
            if (item.ItemCount <= 0)
            {
                Bundle toastBundle = new Bundle();
                toastBundle.StringValue = "视频券不足！";
                EventManager.Post("Toast", toastBundle);
                return;
            }

            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                OnRewardVideoAdCallback(TTAdManager.REWARDVIDEO_REWARD);
            }
            else
            {
                TTAdManager.Instance.ShowAdRewardVideo();
            }
        }

        public void OnRewardVideoAdLoad(int code)
        {
            Debug.Log($"OnRewardVideoAdLoad code: {code}");
        }

        /// <summary>
        /// Only the reward code continues. The request is signed with the MD5 of the player ID, the
        /// local time string and a constant suffix, and that same time string is sent with it. On
        /// success one ticket is removed, 100 coins are added locally, and "change.coin" makes the
        /// header re-read the Player.
        /// </summary>
        public void OnRewardVideoAdCallback(int code)
        {
            Debug.Log($"OnRewardVideoAdCallback code: {code}");
            if (code == TTAdManager.REWARDVIDEO_REWARD)
            {
                Player self = CacheManager.GetData<Player>();

                string timeStr = DateTime.Now.ToString();
                string sign = self.PlayerID + timeStr + "<SIGN_SALT>";

                GetAdvertisingReq request = new GetAdvertisingReq
                {
                    Sign = FarmTool.MD5(sign),
                    Time = timeStr
                };
                FarmHttp.PostData<GetAdvertisingResp>(FarmUrl.GetAdvertising, request, (string err, GetAdvertisingResp getAdvertisingResp) =>
                {
                    if (err != null)
                    {
                        return;
                    }

                    if (getAdvertisingResp.ErrorCode == ErrorCode.Success)
                    {
                        Item item = PlayerInfo.GetItem(ItemFromId.Goods, 1);
                        item.ItemCount--;
                        self.Coin += 100;
                        EventManager.Post("change.coin", null);
                        Bundle toastBundle = new Bundle();
                        toastBundle.StringValue = "获得阳光币100";
                        EventManager.Post("Toast", toastBundle);
                        _videoView.SetVideoCardCount(item.ItemCount);
                    }
                    else
                    {
                        FarmHttp.ShowError(getAdvertisingResp);
                    }
                }, _view);
            }
        }

        #endregion

        #region 土地信息

        //初始化用户地块
        private void InitSelfFarm()
        {
            _view.SetBtnInvestigateActive(false);
            _view.SetBtnNextPlayerActive(false);

            Player self = CacheManager.GetData<Player>();
            Farm selfFarm = CacheManager.GetData<Farm>();
            List<FarmLand> selfFarmlands = CacheManager.GetData<List<FarmLand>>("Farmlands");
            if (selfFarm != null)
            {
                _currentPlayer = self;
                _currentFarm = selfFarm;
                _currentFarmlands = selfFarmlands;
                InitFarmLands(selfFarmlands);
                StartCoroutine(InitDog(selfFarm));
            }
            else
            {
                GetFarmReq request = new GetFarmReq
                {
                    PlayerID = self.PlayerID
                };
                FarmHttp.PostData<GetFarmResp>(FarmUrl.GetFarm, request, (string err, GetFarmResp getFarmResp) =>
                {
                    if (err != null)
                    {
                        return;
                    }

                    if (getFarmResp.ErrorCode == ErrorCode.Success)
                    {
                        CacheManager.SetData(getFarmResp.Farm);
                        CacheManager.SetData("Farmlands", getFarmResp.Farmlands);
                        _currentPlayer = self;
                        _currentFarm = getFarmResp.Farm;
                        _currentFarmlands = getFarmResp.Farmlands;
                        InitFarmLands(getFarmResp.Farmlands);
                        StartCoroutine(InitDog(getFarmResp.Farm));
                    }
                    else
                    {
                        // Error 400 re-reads the cache in case the farm was stored meanwhile. If
                        // it is still absent, InitSelfFarm is called again, which sends a new
                        // request. The error is shown in both cases.
                        if (getFarmResp.ErrorCode == 400)
                        {
                            selfFarm = CacheManager.GetData<Farm>();
                            selfFarmlands = CacheManager.GetData<List<FarmLand>>("Farmlands");
                            if (selfFarm != null)
                            {
                                _currentPlayer = self;
                                _currentFarm = selfFarm;
                                _currentFarmlands = selfFarmlands;
                                InitFarmLands(selfFarmlands);
                                StartCoroutine(InitDog(selfFarm));
                            }
                            else
                            {
                                InitSelfFarm();
                            }
                        }
                        FarmHttp.ShowError(getFarmResp);
                    }
                }, _view);
            }
        }

        /// <summary>
        /// 初始化小狗
        /// </summary>
        private System.Collections.IEnumerator InitDog(Farm farm)
        {
            while (!isInitStealRecord)
            {
                yield return null;
            }
            _dogController.isNotice = _view._stealRecordSign.activeSelf;
            _dogController.InitDog(farm);
        }

        private void OnSeedDataChange(Bundle bundle)
        {
            RefreshSeed();
        }

        /// <summary>
        /// Dog events always read the cached own Farm. They are ignored while a different player's
        /// farm is shown, so the visited dog is not replaced with the own one.
        /// </summary>
        private void OnDogChange(Bundle bundle)
        {
            Farm farm = CacheManager.GetData<Farm>();

            if (_currentFarm != null && _currentFarm.PlayerID != farm.PlayerID)
            {
                return;
            }

            _dogController.UpdateDog(farm);
        }

        /// <summary>
        /// Uses the same guard as OnDogChange. The optional bundle lets OnBtnFeedClick call it
        /// directly after feeding.
        /// </summary>
        private void OnDogTimeChange(Bundle bundle = null)
        {
            Farm farm = CacheManager.GetData<Farm>();

            if (_currentFarm != null && _currentFarm.PlayerID != farm.PlayerID)
            {
                return;
            }

            _dogController.UpdateDog(farm);
        }

        /// <summary>
        /// Draws every view slot from the list. Slot i shows land i when one exists, marked as
        /// another player's land when its PlayerID differs from the own player. Past the end, the
        /// first empty slot shows as unlockable only on the own farm; every other empty slot shows
        /// as locked.
        /// </summary>
        private void InitFarmLands(List<FarmLand> farmLands)
        {
            Player self = CacheManager.GetData<Player>();

            for (int i = 0; i < _view.farmlandItems.Count; i++)
            {
                FarmlandItem item = _view.farmlandItems[i];

                FarmLand farmLand = null;
                if (farmLands != null && i < farmLands.Count)
                {
                    farmLand = farmLands[i];
                }

                if (farmLand != null)
                {
                    item.UpdateFarmlandNorml(farmLand, farmLand.PlayerID != self.PlayerID);
                }
                else
                {
                    // Example: 9 slots and 4 lands on the own farm give lands in slots 0-3, slot 4
                    // unlockable and slots 5-8 locked. On a visited farm, slot 4 is locked too.
                    if (self.PlayerID == _currentPlayer.PlayerID && i == farmLands.Count)
                    {
                        item.UpdateFarmlandUnlock();
                    }
                    else
                    {
                        item.UpdateFarmlandLock();
                    }
                }
            }
        }

        /// <summary>
        /// Resets to page 0 and fills every slot. Slot i shows seed pageIndex*perPage+i, or null
        /// past the end. Example: with 6 per page, slot 2 on page 1 shows seed 8.
        /// </summary>
        private void InitSeed()
        {
            _seedPageIndex = 0;
            _seedPageItemCount = _view.seedPageItemCount;
            _seedData = PlayerInfo.GetItems(ItemFromId.Seed);
            for (int i = 0; i < _seedPageItemCount; i++)
            {
                int index = _seedPageIndex * _seedPageItemCount + i;
                Item data = index < _seedData.Count ? _seedData[index] : null;
                _view.SetSeedItem(i, data);
            }
        }

        /// <summary>
        /// Redraws the current page after the seed list changes, and falls back to page 0 when that
        /// page no longer exists. Example: 6 per page on page 1, seeds drop from 7 to 6; the page
        /// count becomes ceil(6/6)=1, 1 &gt; 0, so page 0 is shown.
        /// </summary>
        private void RefreshSeed()
        {
            //获取总共的页数
            float pagerNum = Mathf.Ceil(_seedData.Count / (float)_seedPageItemCount);
            if (_seedPageIndex > pagerNum - 1)
            {
                _seedPageIndex = 0;
            }
            for (int i = 0; i < _seedPageItemCount; i++)
            {
                int index = _seedPageIndex * _seedPageItemCount + i;
                Item data = index < _seedData.Count ? _seedData[index] : null;
                _view.SetSeedItem(i, data);
            }
        }
        #endregion

        #region 农场主界面

        /// <summary>
        /// 如果是非本人农场，那么直接关闭回到自己农场
        /// 如果是本人农场，那么直接关闭回到大厅
        /// </summary>
        public void OnCloseClick()
        {
            // Visiting: return to the own farm. When the farm is cached, InitSelfFarm has already
            // reset _currentPlayer to the own player before the bundle below is built, so the
            // header switches back too. On the own farm, the button leaves for the Hall module
            // instead.
            Player self = CacheManager.GetData<Player>();
            if (self.PlayerID != _currentPlayer.PlayerID)
            {
                //重新加载自己的农田
                InitSelfFarm();

                Bundle bundle = new Bundle();
                bundle.ObjectValue = _currentPlayer;
                EventManager.Post("change.player", bundle);
            }
            else
            {
                CloseModule("Farm", null);

                Bundle bundle = new Bundle();
                bundle.StringValue = "farm";
                OpenModule("Hall", bundle);
            }
        }

        public void OnWarehouseClick()
        {
            Bundle effectEventBundle = new Bundle();
            effectEventBundle.IntValue = 0;
            EventManager.Post("change.effect", effectEventBundle);
            OpenModule("Warehouse", null);
        }

        /// <summary>
        /// 狗狗喂食按钮
        /// </summary>
        private void OnBtnFeedClick()
        {
            // Feeding needs at least the Food amount from the dog's config entry. That entry is
            // taken by position Dog-1, so dog numbers start at 1. With too little food, a dialog
            // offers the shop, and its cancel posts the restoring effect 1. A dog whose expiry is
            // still in the future is reported as full, and no request is sent.
            Farm farm = CacheManager.GetData<Farm>();
            if (farm == null)
            {
                return;
            }
            Item dogFoodItem = PlayerInfo.GetItem(ItemFromId.Goods, (int)GoodsId.DogFood);
            DogConfig dogConfig = CacheManager.GetData<DogConfig>();
            DogItem dogItemConfig = dogConfig.data[farm.Dog - 1];
            //判定狗粮是不是还有剩余
            if (dogFoodItem == null || dogFoodItem.ItemCount < dogItemConfig.Food)
            {
                // 狗粮不足
                Bundle toastBundle = new Bundle();
                toastBundle.IntValue = 0;
                EventManager.Post("change.effect", toastBundle);

                Bundle buyDogFoodDialogData = new Bundle();
                buyDogFoodDialogData.StringValue = String.Format("狗粮不足！喂养{0}需要消耗{1}份狗粮！狗粮请从商店购买。", dogItemConfig.Description, dogItemConfig.Food);
                buyDogFoodDialogData.stringDict["ok"] = "前往";
                buyDogFoodDialogData.callbackDict["ok"] = () =>
                {
                    Bundle bundle = new Bundle();
                    bundle.StringValue = "dog";
                    OpenModule("Shop", bundle);
                };
                buyDogFoodDialogData.stringDict["cancel"] = "取消";
                buyDogFoodDialogData.callbackDict["cancel"] = () =>
                {
                    Bundle effectEventBundle = new Bundle();
                    effectEventBundle.IntValue = 1;
                    EventManager.Post("change.effect", effectEventBundle);
                };
                EventManager.Post("Dialog", buyDogFoodDialogData);
            }
            else
            {
                long dogExpriedTicks = farm.DogExpried.Ticks;
                long nowTimeTicks = DateTime.Now.Ticks;
                if (nowTimeTicks < dogExpriedTicks)
                {
                    // 判断狗狗是否已经进入过期返回，如果未过期那么不能喂养
                    Bundle eatenDogFoodToast = new Bundle();
                    eatenDogFoodToast.StringValue = String.Format("您的狗已经吃饱了！");
                    EventManager.Post("Toast", eatenDogFoodToast);
                    return;
                }

                // The food deducted after success is the one computed here, subtracted from the
                // same item object that was read before the request.
                FeedDogReq request = new FeedDogReq()
                {
                    Dog = farm.Dog
                };
                FarmHttp.PostData<FeedDogResp>(FarmUrl.FeedDog, request, (string err, FeedDogResp feedDogResp) =>
                {
                    if (err != null)
                    {
                        return;
                    }

                    if (feedDogResp.ErrorCode == ErrorCode.Success)
                    {
                        Debug.Log("使用狗粮成功");
                        //扣除狗粮道具
                        dogFoodItem.ItemCount -= dogItemConfig.Food;
                        //提示使用狗粮
                        Bundle eatenDogFoodToast = new Bundle();
                        eatenDogFoodToast.StringValue = String.Format("喂养成功！消耗{0}份狗粮{1}开始工作。", dogItemConfig.Food, dogItemConfig.Description);
                        EventManager.Post("Toast", eatenDogFoodToast);
                        //修改下次过期数据
                        long tempNextTicks = DateTime.Now.Ticks + (10 * TimeSpan.TicksPerDay);
                        farm.DogExpried = new DateTime(tempNextTicks);
                        CacheManager.SetData(farm);
                        _currentFarm = farm;
                        OnDogTimeChange();
                    }
                    else
                    {
                        Debug.Log("失败");
                        FarmHttp.ShowError(feedDogResp);
                    }
                }, _view);
            }
        }
        #endregion

        #region 偷取界面
        /// <summary>
        /// Opens the steal list with a scale tween and shows the theft toggle from the own
        /// Farm.Steal (1 means on, anything else off). The list is refreshed without starting the
        /// refresh countdown. The cooldown countdown starts only while StealFixedTime is in the
        /// future.
        /// </summary>
        public void OnStealClick()
        {
            Bundle effectEventBundle = new Bundle();
            effectEventBundle.IntValue = 0;
            EventManager.Post("change.effect", effectEventBundle);

            RefreshStealList();
            _stealView.Show(AnimationShowType.SCALE, 0.35f, DG.Tweening.Ease.OutBack);

            Farm farm = CacheManager.GetData<Farm>();
            if (farm.Steal == 1)
            {
                _stealView.SetStealTrigger(true);
            }
            else
            {
                _stealView.SetStealTrigger(false);
            }

            long stealFixedTicks = farm.StealFixedTime.Ticks;
            long nowTimeTicks = DateTime.Now.Ticks;
            if (nowTimeTicks < stealFixedTicks)
            {
                StartCountStealTime();
            }
        }

        /// <summary>
        /// Stops any running countdown first, so only one coroutine writes the label. It then
        /// starts a new countdown against the cached Farm's StealFixedTime.
        /// </summary>
        private void StartCountStealTime()
        {
            if (_countStealSchedule != null)
            {
                StopCountStealTime();
            }

            Farm farm = CacheManager.GetData<Farm>();
            long stealFixedTime = farm.StealFixedTime.Ticks;
            _countStealSchedule = UpdateStealTime(stealFixedTime);
            StartCoroutine(_countStealSchedule);
        }

        /// <summary>
        /// Loops while its own field is set; StopCountStealTime nulls the field and stops the
        /// coroutine. Hours come from TotalHours, so spans longer than a day keep counting: 26 h 5
        /// min 9 s shows 26:05:09. Once the time has passed, it shows DateTime(0) formatted as
        /// 00:00:00 and stops.
        /// </summary>
        private System.Collections.IEnumerator UpdateStealTime(long stealFixedTime)
        {
            while (_countStealSchedule != null)
            {
                long nowTime = DateTime.Now.Ticks;
                long leftTime = stealFixedTime - nowTime;
                if (leftTime >= 0)
                {
                    TimeSpan temp = new TimeSpan(leftTime);
                    string convertTemp = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)temp.TotalHours, temp.Minutes, temp.Seconds);
                    _stealView.SetStealLeftTime(string.Format("剩余时间 {0}", convertTemp));
                }
                else
                {
                    _stealView.SetStealLeftTime(string.Format("剩余时间 {0}", new DateTime(0).ToString("HH:mm:ss")));
                    StopCountStealTime();
                }
                yield return null;
            }
        }

        private void StopCountStealTime()
        {
            if (_countStealSchedule != null)
            {
                StopCoroutine(_countStealSchedule);
                _countStealSchedule = null;
            }
        }

        /// <summary>
        /// Restarts the countdown that shows how long until the next manual refresh of the steal
        /// list is allowed.
        /// </summary>
        private void StartCountRefresh()
        {
            if (_refreshSchedule != null)
            {
                StopCountRefresh();
            }
            _refreshSchedule = UpdateRefresh();
            StartCoroutine(_refreshSchedule);
        }

        private System.Collections.IEnumerator UpdateRefresh()
        {
            while (true)
            {
                long nowTime = DateTime.Now.Ticks;
                // Example: with a 4 s interval and 1.5 s since _refreshTime, leftTime is 2.5 s in
                // ticks and CeilToInt shows 3. When leftTime goes negative, the label is cleared
                // and the coroutine stops itself.
                long leftTime = _refreshInterval * TimeSpan.TicksPerSecond - (nowTime - _refreshTime);
                if (leftTime >= 0)
                {
                    _stealView.SetStealRefreshTime(string.Format("剩余{0}秒", Mathf.CeilToInt(leftTime / (float)TimeSpan.TicksPerSecond)));
                }
                else
                {
                    _stealView.SetStealRefreshTime(null);
                    StopCountRefresh();
                }
                yield return null;
            }
        }

        private void StopCountRefresh()
        {
            if (_refreshSchedule != null)
            {
                StopCoroutine(_refreshSchedule);
                _refreshSchedule = null;
            }
        }

        /// <summary>
        /// Closing the steal list stops both countdowns and clears the refresh label. The theft
        /// toggle state in the cache is not changed.
        /// </summary>
        public void OnStealCloseClick()
        {
            StopCountStealTime();
            StopCountRefresh();

            _stealView.SetStealRefreshTime(null);
        }

        /// <summary>
        /// 偷菜记录界面按钮事件
        /// </summary>
        public void OnStealRecordClick()
        {
            ListStealLogReq request = new ListStealLogReq
            {
                PageNo = 1,
                PageSize = 30
            };
            FarmHttp.PostData<ListStealLogResp>(FarmUrl.ListStealLog, request, (string err, ListStealLogResp listStealLogResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (listStealLogResp.ErrorCode == ErrorCode.Success)
                {
                    _listStealRecord = listStealLogResp.List;
                    _stealRecordView.BindData(listStealLogResp.List);
                    Bundle bundle = new Bundle();
                    bundle.IntValue = 0;
                    EventManager.Post("change.effect", bundle);

                    Player self = CacheManager.GetData<Player>();
                    string stealInfo = JsonMapper.ToJson(listStealLogResp.List);

                    PlayerPrefs.SetString("StealInfo" + self.PlayerID, stealInfo);
                    _stealRecordView.Show(AnimationShowType.SCALE, 0.35f, DG.Tweening.Ease.OutBack);
                    _view._stealRecordSign.SetActive(false);
                    _dogController.isNotice = false;
                    _dogController.UpdateDog(_currentFarm, false);
                }
                else
                {
                    FarmHttp.ShowError(listStealLogResp);
                }
            }, _view);
        }
        #endregion

        #region 种子界面

        /// <summary>
        /// Page changes redraw the page with the same index formula as InitSeed. On page 0,
        /// Previous only shows a toast.
        /// </summary>
        public void OnSeedPagePre()
        {
            if (_seedPageIndex == 0)
            {
                Bundle toastBundle = new Bundle();
                toastBundle.StringValue = "这是第一页哦！";
                EventManager.Post("Toast", toastBundle);
            }
            else
            {
                _seedPageIndex--;
                for (int i = 0; i < _seedPageItemCount; i++)
                {
                    int index = _seedPageIndex * _seedPageItemCount + i;
                    Item data = index < _seedData.Count ? _seedData[index] : null;
                    _view.SetSeedItem(i, data);
                }
            }
        }

        public void OnSeedPageNext()
        {
            // The last page is pageCount-1, where pageCount is ceil(count/perPage). Example: 13
            // seeds at 6 per page give 3 pages, so Next stops on page 2.
            int pageCount = Mathf.CeilToInt(_seedData.Count / (float)_seedPageItemCount);
            if (_seedPageIndex == pageCount - 1)
            {
                Bundle toastBundle = new Bundle();
                toastBundle.StringValue = "货都在这了没有更多的！";
                EventManager.Post("Toast", toastBundle);
            }
            else
            {
                _seedPageIndex++;
                for (int i = 0; i < _seedPageItemCount; i++)
                {
                    int index = _seedPageIndex * _seedPageItemCount + i;
                    Item data = index < _seedData.Count ? _seedData[index] : null;
                    _view.SetSeedItem(i, data);
                }
            }
        }

        public void OnBuySeedClick()
        {
            Bundle effectEventBundle = new Bundle();
            effectEventBundle.IntValue = 0;
            EventManager.Post("change.effect", effectEventBundle);

            Bundle bundle = new Bundle();
            bundle.StringValue = "seed";
            OpenModule("Goods", bundle);
        }

        /// <summary>
        /// Begins a seed drag. It closes the planting guide if it is showing, clears leftover drag
        /// marks and the preview list, marks empty lands (CropNo &lt;= 0) with the plant sign, and
        /// puts the seed's icon under the pointer.
        /// </summary>
        public void OnSeedItemTouchStart(int index, PointerEventData eventData)
        {
            Debug.Log(index + "start");

            if (_isGuidePlant)
            {
                _isGuidePlant = false;
                _view.RevertSeedScrollViewFromGuide();
                CloseModule("Guide", null);
            }

            if (_view.GetMoveRootActive())
            {
                _view.SetMoveRootActive(false);
                for (int i = 0; i < _view.farmlandItems.Count; i++)
                {
                    FarmlandItem item = _view.farmlandItems[i];
                    item.HidePlantSign();
                }
            }

            _previewPlantFarmlandIndexs.Clear();

            _view.SetMoveRootActive(true);

            for (int i = 0; i < _view.farmlandItems.Count; i++)
            {
                FarmlandItem item = _view.farmlandItems[i];

                FarmLand farmLand = null;
                if (_currentFarmlands != null && i < _currentFarmlands.Count)
                {
                    farmLand = _currentFarmlands[i];
                }
                if (farmLand != null && farmLand.CropNo <= 0)
                {
                    item.ShowPlantSign();
                }
            }

            // The dragged seed is found from the slot index on the current page, using the same
            // formula as the page redraws.
            int dataIndex = _seedPageIndex * _seedPageItemCount + index;
            Item data = _seedData[dataIndex];
            string seedIconPath = IconUtil.GetSeedIcon(data.ItemID);
            Sprite seedIcon = ResManager.Instance.Load<Sprite>(seedIconPath);

            _view.SetMoveSeedSprite(seedIcon);
            Vector3 pos = Camera.main.ScreenToWorldPoint(eventData.position);
            _view.UpdateMoveSeedPosition(pos);
        }

        /// <summary>
        /// Adds to the preview list each empty, not yet previewed land whose button rect contains
        /// the converted pointer position, and shows the seed on that land.
        /// </summary>
        public void OnSeedItemTouchMove(int index, PointerEventData eventData)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(eventData.position);
            _view.UpdateMoveSeedPosition(pos);
            for (int i = 0; i < _view.farmlandItems.Count; i++)
            {
                FarmlandItem item = _view.farmlandItems[i];

                FarmLand farmLand = null;
                if (_currentFarmlands != null && i < _currentFarmlands.Count)
                {
                    farmLand = _currentFarmlands[i];
                }

                if (farmLand != null)
                {
                    if (farmLand.CropNo <= 0)
                    {
                        if (!_previewPlantFarmlandIndexs.Contains(i))
                        {
                            bool isContains = RectTransformUtility.RectangleContainsScreenPoint(item.btn.transform as RectTransform, pos);
                            if (isContains)
                            {
                                //预选的时候数量不能超过道具的数量
                                int dataIndex = _seedPageIndex * _seedPageItemCount + index;
                                Item data = _seedData[dataIndex];
                                if (data.ItemCount == _previewPlantFarmlandIndexs.Count)
                                {
                                    item.HidePlantSign();
                                    return;
                                }

                                item.ShowPreviewPlant(data.ItemID);
                                item.HidePlantSign();

                                _previewPlantFarmlandIndexs.Add(i);
                            }
                        }
                    }
                }
            }
        }

        public void OnSeedItemTouchEnd(int index, PointerEventData eventData)
        {
            Debug.Log(index + "end");
            OnSeedItemTouchEndToPlant(index);
        }

        public void OnSeedItemTouchCancel(int index, PointerEventData eventData)
        {
            Debug.Log(index + "cancel");
            OnSeedItemTouchEndToPlant(index);
        }

        /// <summary>
        /// Runs for both touch end and touch cancel. It clears the drag visuals; if no land was
        /// previewed, no request is sent.
        /// </summary>
        private void OnSeedItemTouchEndToPlant(int index)
        {
            _view.SetMoveRootActive(false);
            for (int i = 0; i < _view.farmlandItems.Count; i++)
            {
                FarmlandItem item = _view.farmlandItems[i];
                item.HidePlantSign();
            }

            if (_previewPlantFarmlandIndexs.Count <= 0)
            {
                return;
            }

            string farmLandIndexs = string.Empty;
            // Preview slots are 0-based and are sent as 1-based land numbers joined by commas. For
            // example, previews 0, 2 and 3 give "1,3,4".
            for (int i = 0; i < _previewPlantFarmlandIndexs.Count; i++)
            {
                int previewIndex = _previewPlantFarmlandIndexs[i];
                int farmLandIndex = previewIndex + 1;
                if (farmLandIndexs.Length == 0)
                {
                    farmLandIndexs += farmLandIndex;
                }
                else
                {
                    farmLandIndexs += ",";
                    farmLandIndexs += farmLandIndex;
                }
            }

            int dataIndex = _seedPageIndex * _seedPageItemCount + index;
            Item seedItem = _seedData[dataIndex];
            OnePlantReq request = new OnePlantReq
            {
                CropNo = seedItem.ItemID,
                LandNos = farmLandIndexs
            };
            FarmHttp.PostData<OnePlantResp>(FarmUrl.OnePlant, request, (string err, OnePlantResp onePlantResp) =>
            {
                if (err != null)
                {
                    // On a network error the previewed seeds are removed and the list is emptied.
                    // On success the list stays filled until the next touch start clears it.
                    for (int i = 0; i < _previewPlantFarmlandIndexs.Count; i++)
                    {
                        int previewIndex = _previewPlantFarmlandIndexs[i];
                        _view.farmlandItems[previewIndex].HidePreviewPlant();
                    }
                    _previewPlantFarmlandIndexs.Clear();
                    return;
                }

                if (onePlantResp.ErrorCode == ErrorCode.Success)
                {
                    CropConfig cropConfig = CacheManager.GetData<CropConfig>();
                    CropItem cropItem = cropConfig.data.Find(x => x.CropNo == seedItem.ItemID);

                    //要显示预览种植的种子的地块
                    for (int i = 0; i < onePlantResp.Farmlands.Count; i++)
                    {
                        FarmLand farmLand = onePlantResp.Farmlands[i];
                        // Lands from the server replace the local entries at LandNo-1. Start and
                        // end times are set locally to now and now plus the crop's Growth seconds.
                        _currentFarmlands[farmLand.LandNo - 1] = farmLand;
                        farmLand.StartTime = DateTime.Now;
                        farmLand.EndTime = DateTime.Now.AddSeconds(cropItem.Growth);

                        FarmlandItem farmlandItem = _view.farmlandItems[farmLand.LandNo - 1];
                        farmlandItem.UpdateFarmlandNorml(farmLand, false);
                    }

                    //更新之前预选的那几个地块
                    seedItem.ItemCount -= _previewPlantFarmlandIndexs.Count;
                    if (seedItem.ItemCount == 0)
                    {
                        _seedData.Remove(seedItem);
                        RefreshSeed();
                    }
                    else
                    {
                        _view.SetSeedItem(index, seedItem);
                    }
                }
                else
                {
                    FarmHttp.ShowError(onePlantResp);
                    for (int i = 0; i < _previewPlantFarmlandIndexs.Count; i++)
                    {
                        int previewIndex = _previewPlantFarmlandIndexs[i];
                        _view.farmlandItems[previewIndex].HidePreviewPlant();
                    }
                    _previewPlantFarmlandIndexs.Clear();
                }
            }, _view);
        }

        #endregion

        #region 处理地块

        /// <summary>
        /// Harvests every planted land in state 3, and only on the own farm. index is not used.
        /// Land numbers are joined like "2,5". When none qualify, the request is still sent.
        /// </summary>
        public void OnFarmlandGainsAllClick(int index)
        {
            Player self = CacheManager.GetData<Player>();
            if (self.PlayerID != _currentPlayer.PlayerID)
            {
                return;
            }

            string landNos = string.Empty;
            for (int i = 0; i < _currentFarmlands.Count; i++)
            {
                FarmLand data = _currentFarmlands[i];
                if (data.CropNo > 0 && FarmTool.GetState(data) == 3)
                {
                    if (landNos.Length == 0)
                    {
                        landNos += data.LandNo;
                    }
                    else
                    {
                        landNos += ",";
                        landNos += data.LandNo;
                    }
                }
            }

            GainFarmlands(landNos);
        }

        /// <summary>
        /// Taps go to the own-farm handler or the visitor handler, depending on whether the shown
        /// farm's player is the cached own player.
        /// </summary>
        public void OnFarmlandClick(int index)
        {
            Player self = CacheManager.GetData<Player>();
            if (self.PlayerID == _currentPlayer.PlayerID)
            {
                OnSelfFarmlandClick(index);
            }
            else
            {
                OnOtherFarmlandClick(index);
            }
        }

        /// <summary>
        /// On the own farm, tapping the slot just past the last land unlocks it, and an empty land
        /// opens the seed panel and drops any drag in progress. A crop in state 3 first shows
        /// harvest buttons on this land only. A second tap while they are shown harvests just this
        /// land. Any other state does nothing.
        /// </summary>
        private void OnSelfFarmlandClick(int index)
        {
            FarmLand data = null;
            if (index < _currentFarmlands.Count)
            {
                data = _currentFarmlands[index];
            }

            if (data == null)
            {
                if (index == _currentFarmlands.Count)
                {
                    OnFarmlandUnlockClick(index);
                }
            }
            else
            {
                if (data.CropNo == 0)
                {
                    _view.ShowSeedView();

                    if (_view.GetMoveRootActive())
                    {
                        _view.SetMoveRootActive(false);
                        for (int i = 0; i < _view.farmlandItems.Count; i++)
                        {
                            FarmlandItem item = _view.farmlandItems[i];
                            item.HidePlantSign();
                        }
                    }
                }
                else
                {
                    int stateCode = FarmTool.GetState(data);
                    if (stateCode == 3)
                    {
                        // 显示一键采集
                        FarmlandItem item = _view.farmlandItems[index];
                        if (!item.btnGains.gameObject.activeSelf)
                        {
                            item.btnGains.transform.gameObject.SetActive(true);
                            item.btnGainsAll.transform.gameObject.SetActive(true);

                            //隐藏其他土地上的收获按钮
                            for (int i = 0; i < _view.farmlandItems.Count; i++)
                            {
                                FarmlandItem itemOther = _view.farmlandItems[i];
                                if (i != index)
                                {
                                    itemOther.btnGains.transform.gameObject.SetActive(false);
                                    itemOther.btnGainsAll.transform.gameObject.SetActive(false);
                                }
                            }
                        }
                        else
                        {
                            string landNos = string.Empty;
                            landNos += data.LandNo;

                            GainFarmlands(landNos);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 一键收获
        /// </summary>
        /// <param name="landNos"></param>
        private void GainFarmlands(string landNos)
        {
            OneGainReq request = new OneGainReq()
            {
                LandNos = landNos
            };

            FarmHttp.PostData<OneGainResp>(FarmUrl.OneGain, request, (string err, OneGainResp oneGainResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (oneGainResp.ErrorCode == ErrorCode.Success)
                {
                    AudioManager.Instance.PlaySfx("Audios/gainplant");

                    CropConfig cropConfig = CacheManager.GetData<CropConfig>();
                    Player self = CacheManager.GetData<Player>();
                    // Cleared so the next CheckIsShowGains call returns false once again.
                    _isAlreadyShowGains = false;

                    for (int i = 0; i < oneGainResp.OneGains.Count; i++)
                    {
                        OneGain oneGain = oneGainResp.OneGains[i];
                        int foodIndex = oneGain.LandNo - 1;
                        FarmLand farmland = _currentFarmlands[foodIndex];

                        FarmlandItem item = _view.farmlandItems[foodIndex];

                        PlayerInfo.AddItemData(1, oneGain.CropNo, oneGain.Gains);
                        farmland.CropNo = 0;
                        item.UpdateFarmlandNorml(farmland, false);
                        Vector3 pos = item.transform.TransformPoint(Vector3.zero);
                        _view.ShowEffect(oneGain.Exp, pos);
                        // Exp is added up per land locally, then replaced further down by the
                        // response's Exp whenever that value is nonzero.
                        self.Exp += oneGain.Exp;

                        _view.ShowGainEffect(oneGain.CropNo, oneGain.Gains, pos);
                        CropItem cropItem = cropConfig.data.Find(x => x.CropNo == oneGain.CropNo);
                        _view.ShowGainLog(cropItem.CropName, oneGain.Gains);
                    }
                    Dictionary<int, bool> dict = WareData.Instance.CompareData();
                    Bundle wareBundle = new Bundle();
                    wareBundle.boolValue = false;
                    for (int i = 0; i < WareData.Instance.key.Length; i++)
                    {
                        bool flag = dict[WareData.Instance.key[i]];
                        if (flag)
                        {
                            wareBundle.boolValue = true;
                        }
                    }
                    EventManager.Post("update.sign", wareBundle);

                    List<FarmLand> farmLands = CacheManager.GetData<List<FarmLand>>("Farmlands");
                    InitFarmLands(farmLands);

                    //如果有升级操作
                    if (self.Level != oneGainResp.Level)
                    {
                        // A changed level opens LevelUp and posts change.level, so the header
                        // re-reads Level from the Player that was just updated.
                        self.Level = oneGainResp.Level;

                        OpenModule("LevelUp", null);
                        Bundle levelEventBundle = new Bundle();
                        EventManager.Post("change.level", levelEventBundle);
                    }

                    //如果平台返回了经验，那么以平台返回为准
                    if (oneGainResp.Exp != 0)
                    {
                        self.Exp = oneGainResp.Exp;
                    }
                    if (oneGainResp.WinGains != 0)
                    {
                        self.WinGains = oneGainResp.WinGains;
                    }

                    bool existSeed = false;

                    // Every dropped item goes into PlayerInfo, and Reward opens with the full drop
                    // list. A seed drop changes the seed list, which is why the seed page is
                    // redrawn at the end.
                    if (oneGainResp.Drops != null && oneGainResp.Drops.Count > 0)
                    {
                        List<Item> dropData = new List<Item>();
                        for (int i = 0; i < oneGainResp.Drops.Count; i++)
                        {
                            Item item = oneGainResp.Drops[i];
                            PlayerInfo.AddItem(item);
                            if (item.ItemFrom == ItemFromId.Seed)
                            {
                                existSeed = true;
                            }

                            dropData.Add(item);
                        }

                        if (dropData.Count > 0)
                        {
                            Bundle rewardBundle = new Bundle();
                            rewardBundle.ObjectValue = oneGainResp.Drops;
                            OpenModule("Reward", rewardBundle);
                        }
                    }

                    //如果收获种子
                    if (existSeed)
                    {
                        RefreshSeed();
                    }
                }
                else
                {
                    if (oneGainResp.ErrorCode == 405)
                    {
                        return;
                    }
                    FarmHttp.ShowError(oneGainResp);
                }

            }, _view);
        }

        /// <summary>
        /// 如果已经是最后一片土地了那么无法偷取，如果已经偷取过了那么也无法偷取
        /// </summary>
        /// <param name="index"></param>
        private void OnOtherFarmlandClick(int index)
        {
            FarmLand farmland = index < _currentFarmlands.Count ? _currentFarmlands[index] : null;
            if (farmland == null)
            {
                return;
            }
            int stateCode = FarmTool.GetState(farmland);
            if (stateCode != 3)
            {
                return;
            }
            //判断农田收获数量，如果低于2那么不能偷取
            if (farmland.Stole || farmland.Gains - farmland.Stolen < 2)
            {
                return;
            }

            CropConfig cropConfig = CacheManager.GetData<CropConfig>();
            CropItem cropItem = cropConfig.data.Find(x => x.CropNo == farmland.CropNo);

            Player self = CacheManager.GetData<Player>();
            if (self.Coin < cropItem.Coin)
            {
                Bundle toastBundle = new Bundle();
                toastBundle.StringValue = "阳光币不足！";
                EventManager.Post("Toast", toastBundle);
                return;
            }

            StealReq request = new StealReq()
            {
                PlayerID = farmland.PlayerID,
                LandNo = farmland.LandNo
            };
            FarmHttp.PostData<StealResp>(FarmUrl.Steal, request, (string err, StealResp stealResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (stealResp.ErrorCode == ErrorCode.Success)
                {
                    AudioManager.Instance.PlaySfx("Audios/gainplant");

                    //设置已偷过标志
                    farmland.Stole = true;
                    FarmlandItem item = _view.farmlandItems[index];
                    item.btnSteal.transform.gameObject.SetActive(false);
                    #region 被偷后和自己收获相同
                    //显示特效
                    Vector3 pos = item.transform.TransformPoint(Vector3.zero);

                    //被狗咬
                    if (stealResp.Fines > 0)
                    {
                        // A positive fine means the visitor was bitten. Coins are taken from the
                        // server Balance, no crop is added, and the dog barks. Without a fine, the
                        // stolen amount is added and the warehouse red dot is refreshed.
                        Bundle toastBundle = new Bundle();
                        toastBundle.StringValue = string.Format("悲剧啊！他们家竟然有狗！被狗咬损失{0}阳光币", stealResp.Fines);
                        EventManager.Post("Toast", toastBundle);
                        //更新阳光币数量
                        self.Coin = stealResp.Balance;

                        Bundle coinBundle = new Bundle();
                        EventManager.Post("change.coin", coinBundle);

                        _dogController.DoBarkWhile();
                    }
                    else
                    {
                        PlayerInfo.AddItemData(1, stealResp.CropNo, stealResp.Stolen);
                        _view.ShowGainEffect(stealResp.CropNo, stealResp.Stolen, pos);
                        Dictionary<int, bool> dict = WareData.Instance.CompareData();
                        Bundle wareBundle = new Bundle();
                        wareBundle.boolValue = false;
                        for (int i = 0; i < WareData.Instance.key.Length; i++)
                        {
                            bool flag = dict[WareData.Instance.key[i]];
                            if (flag)
                            {
                                wareBundle.boolValue = true;
                            }
                        }
                        EventManager.Post("update.sign", wareBundle);
                    }

                    // The exp gain is the server player's Exp minus the local value. It is
                    // computed before the local value is replaced, so it is the amount shown in
                    // the effect.
                    int addExp = stealResp.Player.Exp - self.Exp;
                    self.Exp = stealResp.Player.Exp;

                    //显示经验值
                    _view.ShowEffect(addExp, pos);

                    //如果升级了
                    if (self.Level != stealResp.Player.Level)
                    {
                        self.Level = stealResp.Player.Level;

                        OpenModule("LevelUp", null);
                        Bundle levelEventBundle = new Bundle();
                        EventManager.Post("change.level", levelEventBundle);
                    }
                    #endregion
                }
                else if (stealResp.ErrorCode == 401)
                {
                    // Errors 401 and 407 also flag the land as stolen and hide its button, so the
                    // land is not tried again during this visit.
                    farmland.Stole = true;
                    FarmlandItem item = _view.farmlandItems[index];
                    item.btnSteal.transform.gameObject.SetActive(false);

                    Bundle toastBundle = new Bundle();
                    toastBundle.StringValue = "已被农场主收获，或被其他人捷足先登了。";
                    EventManager.Post("Toast", toastBundle);
                }
                else if (stealResp.ErrorCode == 407)
                {
                    farmland.Stole = true;
                    FarmlandItem item = _view.farmlandItems[index];
                    item.btnSteal.transform.gameObject.SetActive(false);

                    Bundle toastBundle = new Bundle();
                    toastBundle.StringValue = "这块地您已经偷取过了。";
                    EventManager.Post("Toast", toastBundle);
                }
                else
                {
                    FarmHttp.ShowError(stealResp);
                }
            }, _view);
        }

        /// <summary>
        /// The unlock entry for land number index+1 blocks only when both the level and the VIP
        /// level are below its minimums, so either one is enough. Example: with Level 10 or VIP 2
        /// required, level 8 at VIP 2 passes. On success a blank land is appended, and the next
        /// slot, if any, becomes unlockable.
        /// </summary>
        public void OnFarmlandUnlockClick(int index)
        {
            FarmUnlockConfig farmUnlockConfig = CacheManager.GetData<FarmUnlockConfig>();
            Player self = CacheManager.GetData<Player>();
            FarmUnlockItem farmUnlockItem = farmUnlockConfig.data.Find(x => x.LandNo == index + 1);

            if (self.Level < farmUnlockItem.Level && self.VipLevel < farmUnlockItem.VIPLevel)
            {
                Bundle toastBundle = new Bundle();
                toastBundle.StringValue = String.Format("达到VIP{0}级或者LV{1}后方可解锁更多土地。", farmUnlockItem.VIPLevel, farmUnlockItem.Level);
                EventManager.Post("Toast", toastBundle);
                return;
            }

            UnlockFarmlandReq request = new UnlockFarmlandReq()
            {
                LandNo = index + 1
            };
            FarmHttp.PostData<UnlockFarmlandResp>(FarmUrl.UnlockFarmLand, request, (string err, UnlockFarmlandResp unlockFarmlandResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (unlockFarmlandResp.ErrorCode == ErrorCode.Success)
                {
                    FarmlandItem item = _view.farmlandItems[index];
                    FarmLand farmLand = new FarmLand();
                    farmLand.CropNo = 0;
                    _currentFarmlands.Add(farmLand);
                    item.UpdateFarmlandNorml(farmLand, false);

                    //其他界面不用刷新因为此时是本人农场景

                    if (index != _view.farmlandItems.Count - 1)
                    {
                        int nextIndex = index + 1;
                        //解锁成功后，紧接着显示下一块
                        FarmlandItem nextItem = _view.farmlandItems[nextIndex];
                        nextItem.UpdateFarmlandUnlock();
                    }
                }
                else
                {
                    FarmHttp.ShowError(unlockFarmlandResp);
                }
            }, _view);
        }

        #endregion

        #region 偷取记录
        /// <summary>
        /// Clicks within _refreshInterval seconds of the last counted refresh are ignored.
        /// _refreshTime starts at 0, so the first click always goes through.
        /// </summary>
        public void OnStealListRefreshClick()
        {
            long nowTime = DateTime.Now.Ticks;
            if (nowTime < _refreshTime + _refreshInterval * TimeSpan.TicksPerSecond)
            {
                return;
            }

            RefreshStealList(true);
        }

        /// <summary>
        /// Pages through stealable players 10 at a time. A full page advances _nowPage for the next
        /// call, and a short page wraps it back to 1. An empty page past page 1 wraps to 1 and asks
        /// again. Example: 23 players give page 1, page 2, page 3 with 3 entries, then page 1
        /// again.
        /// </summary>
        private void RefreshStealList(bool countRefresh = false)
        {
            ListStealableReq request = new ListStealableReq()
            {
                PageNo = _nowPage,
                PageSize = 10
            };
            FarmHttp.PostData<ListStealableResp>(FarmUrl.ListStealable, request, (string err, ListStealableResp listStealableResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (listStealableResp.ErrorCode == ErrorCode.Success)
                {
                    //请求的数量和页码和返回的数量不匹配，那么将设置当前页码为1，然后回调自己
                    if (listStealableResp.List == null || listStealableResp.List.Count == 0)
                    {
                        if (_nowPage == 1)
                        {
                            CacheManager.SetData("StealableItems", listStealableResp.List);
                            _stealView.BindData(listStealableResp.List);
                        }
                        else
                        {
                            _nowPage = 1;
                            RefreshStealList(countRefresh);
                        }
                    }
                    else
                    {
                        if (listStealableResp.List.Count < 10)
                        {
                            _nowPage = 1;
                        }
                        else
                        {
                            _nowPage += 1;
                        }
                        // The page shown is also cached under "StealableItems". Only calls with
                        // countRefresh set restart the refresh countdown.
                        CacheManager.SetData("StealableItems", listStealableResp.List);
                        _stealView.BindData(listStealableResp.List);
                    }

                    if (countRefresh)
                    {
                        _refreshTime = DateTime.Now.Ticks;
                        StartCountRefresh();
                    }
                }
                else
                {
                    FarmHttp.ShowError(listStealableResp);
                }
            }, _view);
        }

        /// <summary>
        /// Toggles the own farm's theft feature once the cooldown has passed. If it is on (1), it
        /// is turned off. If it is off, it is turned on, but when the dog's expiry has passed a
        /// dialog asks first; the dialog's cancel opens the warehouse with "dog".
        /// </summary>
        public void OnStealTriggerClick()
        {
            Farm farm = CacheManager.GetData<Farm>();

            long stealFixedTicks = farm.StealFixedTime.Ticks;
            long nowTimeTicks = DateTime.Now.Ticks;
            if (nowTimeTicks < stealFixedTicks)
            {
                Bundle toastBundle = new Bundle();
                toastBundle.StringValue = "CD时间未到，请耐心等待。";
                EventManager.Post("Toast", toastBundle);
                return;
            }

            if (farm.Steal == 1)
            {
                TriggerStealFunc(0);
            }
            else
            {
                long expriedTicks = farm.DogExpried.Ticks;
                nowTimeTicks = DateTime.Now.Ticks;
                if (nowTimeTicks > expriedTicks)
                {
                    Bundle dogExpriedBundle = new Bundle();
                    dogExpriedBundle.StringValue = "您的狗处于饥饿状态，是否继续开启偷菜功能？";
                    dogExpriedBundle.stringDict["ok"] = "继续开启";
                    dogExpriedBundle.callbackDict["ok"] = () =>
                    {
                        TriggerStealFunc(1);
                    };
                    dogExpriedBundle.stringDict["cancel"] = "前往喂食";
                    dogExpriedBundle.callbackDict["cancel"] = () =>
                    {
                        Bundle warehouseBundle = new Bundle();
                        warehouseBundle.StringValue = "dog";
                        OpenModule("Warehouse", warehouseBundle);
                    };
                    EventManager.Post("Dialog", dogExpriedBundle);
                }
                else
                {
                    TriggerStealFunc(1);
                }
            }
        }

        /// <summary>
        /// Sends the requested state. On success it copies Steal and StealFixedTime from the
        /// response into the cached Farm, updates the toggle and restarts the countdown against the
        /// new time.
        /// </summary>
        private void TriggerStealFunc(int steal)
        {
            SetFarmStealReq request = new SetFarmStealReq()
            {
                Steal = steal
            };
            FarmHttp.PostData<SetFarmStealResp>(FarmUrl.SetFarmSteal, request, (string err, SetFarmStealResp setFarmStealResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (setFarmStealResp.ErrorCode == ErrorCode.Success)
                {
                    Farm farm = CacheManager.GetData<Farm>();
                    farm.Steal = setFarmStealResp.Farm.Steal;
                    farm.StealFixedTime = setFarmStealResp.Farm.StealFixedTime;
                    _stealView.SetStealTrigger(farm.Steal == 1);
                    StartCountStealTime();
                }
                else
                {
                    FarmHttp.ShowError(setFarmStealResp);
                }
            }, _view);
        }

        /// <summary>
        /// Visiting needs the own theft feature to be on. The steal list closes and the visit-only
        /// buttons appear before the response arrives. On success the visited farm replaces the
        /// current state, and change.player carries its player and Dog number to the header.
        /// </summary>
        public void OnStealItemClick(int index, StealableItem data)
        {
            Farm farm = CacheManager.GetData<Farm>();
            if (farm.Steal == 0)
            {
                Bundle stealTriggerBundle = new Bundle();
                stealTriggerBundle.StringValue = "请先开启偷菜功能！";
                EventManager.Post("Toast", stealTriggerBundle);
                return;
            }

            _stealView.Hide();
            _view.SetBtnInvestigateActive(true);
            _view.SetBtnNextPlayerActive(true);

            GetFarmReq request = new GetFarmReq()
            {
                PlayerID = data.PlayerID
            };
            FarmHttp.PostData<GetFarmResp>(FarmUrl.GetFarm, request, (string err, GetFarmResp getFarmResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (getFarmResp.ErrorCode == ErrorCode.Success)
                {
                    _currentFarm = getFarmResp.Farm;
                    _currentPlayer = getFarmResp.Player;
                    _currentFarmlands = getFarmResp.Farmlands;
                    _dogController.UpdateDog(getFarmResp.Farm);
                    InitFarmLands(getFarmResp.Farmlands);

                    Bundle loadUserBundle = new Bundle();
                    loadUserBundle.ObjectValue = _currentPlayer;
                    loadUserBundle.IntValue = _currentFarm.Dog;
                    EventManager.Post("change.player", loadUserBundle);
                }
                else
                {
                    FarmHttp.ShowError(getFarmResp);
                }
            }, _view);
        }

        /// <summary>
        /// Asks for the next stealable farm after the one shown. An empty land list means none
        /// remain, and the current farm stays on screen.
        /// </summary>
        public void OnNextPlayerClick()
        {
            NextStealableReq request = new NextStealableReq()
            {
                PlayerID = _currentFarm.PlayerID
            };
            FarmHttp.PostData<NextStealableResp>(FarmUrl.NextStealable, request, (string err, NextStealableResp nextStealableResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (nextStealableResp.ErrorCode == ErrorCode.Success)
                {
                    if (nextStealableResp.FarmLands == null || nextStealableResp.FarmLands.Count <= 0)
                    {
                        Bundle toastBundle = new Bundle();
                        toastBundle.StringValue = "已经是最后一家了！";
                        EventManager.Post("Toast", toastBundle);
                        return;
                    }

                    _currentFarm = nextStealableResp.Farm;
                    _currentPlayer = nextStealableResp.Player;
                    _currentFarmlands = nextStealableResp.FarmLands;
                    _dogController.UpdateDog(nextStealableResp.Farm);
                    InitFarmLands(nextStealableResp.FarmLands);

                    Bundle loadUserBundle = new Bundle();
                    loadUserBundle.ObjectValue = _currentPlayer;
                    loadUserBundle.IntValue = _currentFarm.Dog;
                    EventManager.Post("change.player", loadUserBundle);
                }
                else
                {
                    FarmHttp.ShowError(nextStealableResp);
                }
            }, _view);
        }
        #endregion

        #region 侦查界面
        /// <summary>
        /// Marks each land the visitor could steal, using the same rules as OnOtherFarmlandClick
        /// (state 3, not Stole, Gains-Stolen above 1), and shows Gains-Stolen-1 on it. Example:
        /// Gains 6 with Stolen 2 is marked with 3.
        /// </summary>
        public void OnInvestigateClick()
        {
            _view.SetBtnInvestigateActive(false);
            _farmTopView.Show();
            _farmTopView.ResetStealItems();

            Bundle effectEventBundle = new Bundle();
            effectEventBundle.IntValue = 0;
            EventManager.Post("change.effect", effectEventBundle);

            //需要高亮显示的可偷取地块
            for (int i = 0; i < _currentFarmlands.Count; i++)
            {
                FarmLand farmland = _currentFarmlands[i];
                int stateCode = FarmTool.GetState(farmland);
                if (farmland.CropNo > 0 && stateCode == 3 && !farmland.Stole && farmland.Gains - farmland.Stolen > 1)
                {
                    FarmlandItem item = _view.farmlandItems[farmland.LandNo - 1];
                    Vector3 pos = item.transform.TransformPoint(Vector3.zero);

                    _farmTopView.InitStealItem(farmland.LandNo - 1, pos, farmland.Gains - farmland.Stolen - 1);
                }
            }
        }

        /// <summary>
        /// Cancelling shows the investigate button again and hides the top view. The effect depth
        /// lowered in OnInvestigateClick is not raised here.
        /// </summary>
        public void OnInvestigateCancelClick()
        {
            _view.SetBtnInvestigateActive(true);
            _farmTopView.Hide();
        }
        #endregion

        /// <summary>
        /// Returns false on the first call after a reset, which happens in OnOpen or after a
        /// successful harvest, and true on every later call. The call itself sets the flag.
        /// </summary>
        public bool CheckIsShowGains()
        {
            if (!_isAlreadyShowGains)
            {
                _isAlreadyShowGains = true;
                return false;
            }
            return true;
        }
    }
}
