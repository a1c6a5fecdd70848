/*
 * Runs the hall's top information bar. OnLoad builds HallInfoView and binds its click callbacks,
 * so it must run before OnOpen or OnClose. OnOpen registers change events and fills the labels,
 * icon and vip from the cached Player. For a "farm" opening it hides the bottom menu and notice;
 * otherwise it shows them and polls bulletins every ten seconds. It also fires two rank queries
 * whose results together light the rank sign, and OnClose undoes the registrations and polling.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmData;
using UnityEngine;

namespace Game.HallInfo
{
    public class HallInfo : Module
    {
        private HallInfoView _view;
        private Player _currentPlayer;
        private string _openType;
        private bool _isGuideIntrodution;

        /// <summary>
        /// Holds the running bulletin loop. GetBulletin(float) also uses this field as its loop
        /// condition, so setting it to null ends the loop at its next wake-up.
        /// </summary>
        private System.Collections.IEnumerator m_getBulletinRoutine;

        /// <summary>
        /// Set when the player's entry in that previous ranking has items and IsReceive 0; the rank
        /// sign shows when either flag is true.
        /// </summary>
        private bool _adventureActive;
        private bool _fightActive;

        /// <summary>
        /// Seconds between bulletin requests.
        /// </summary>
        private int _bulletNoticeUpdateInterval = 10;

        public override void OnLoad(Bundle bundle)
        {
            //Note：View in Load , event in Open
            this._view = new HallInfoView(ViewManager.Instance.LoadViewEntity("HallInfoView"));

            //add listener
            //CoinAdd
            this._view.onCoinAddClick = OnCoinAddClick;
            this._view.onIntrodutionClick = OnIntrodutionClick;
            this._view.onNoticeClick = OnNoticeClick;
            this._view.onRedStoneAddClick = OnRedStoneAddClick;
            this._view.onServiceClick = OnServiceClick;
            this._view.onSettingClick = OnSettingClick;
            this._view.onShopClick = OnShopClick;
            this._view.onUserHeadClick = OnUserHeadClick;
            this._view.onUserVipClick = OnUserVipClick;
            this._view.onWareHouseClick = OnWareHouseClick;
            this._view.onRankClick = OnRankClick;
        }


        public override void OnUnload(Bundle bundle)
        {
            // Releases the view entity loaded in OnLoad under the same name.
            ViewManager.Instance.UnloadViewEntity("HallInfoView");
        }

        public override void OnOpen(Bundle bundle)
        {
            // Each registration has a matching UnRegister in OnClose with the same handler,
            // keeping repeated open/close cycles balanced.
            EventManager.Register("change.redStone", OnRedStoneChange);
            EventManager.Register("change.coin", OnCoinChange);
            EventManager.Register("change.level", OnLevelChange);
            EventManager.Register("change.player", OnPlayerChange);
            EventManager.Register("change.rankSign", RefeshRankSign);

            this._view.ShowAsNoMask();

            this._view.StartBulletNotice();

            // Without a cached Player the labels keep their previous values, and so does
            // _currentPlayer.
            var player = CacheManager.GetData<Player>();
            if (player != null)
            {
                this._currentPlayer = player;

                this._view.SetCoin(player.Coin);
                this._view.SetRedStone(player.Gold);
                this._view.SetName(player.NickName);
                this._view.SetId(player.PlayerID);
                this._view.SetLevel(player.Level);
                // The icon arrives through a callback; a null sprite leaves the current icon in
                // place.
                FarmTool.LoadHeadIcon(player.Avatar, sprite =>
                {
                    if (sprite != null)
                    {
                        this._view.SetIcon(sprite);
                    }
                });

                //vip
                SetVipSpriteFrame(player.VipLevel);
            }

            // A "farm" opening hides the bottom menu and notice and skips polling. Any other
            // bundle, including null, shows them and restarts polling.
            if (bundle != null && bundle.StringValue == "farm")
            {
                this._openType = "Farm";
                this._view.SetBottomMenuActive(false);
                this._view.SetNoticeActive(false);
            }
            else
            {
                this._view.SetBottomMenuActive(true);
                this._view.SetNoticeActive(true);
                this._view.ResetNoticePosition();

                // Stopping an existing loop first means reopening never leaves two pollers
                // running.
                if (m_getBulletinRoutine != null)
                {
                    StopCoroutine(m_getBulletinRoutine);
                    m_getBulletinRoutine = null;
                }
                m_getBulletinRoutine = GetBulletin(this._bulletNoticeUpdateInterval);

                StartCoroutine(m_getBulletinRoutine);
            }


            // "guide-farmback" opens the Guide module with a hand on the introduction node; the
            // flag lets OnIntrodutionClick end that guide on the first click.
            if (bundle != null && bundle.StringValue == "guide-farmback")
            {
                this._isGuideIntrodution = true;
                Bundle guideBundle = new Bundle();
                guideBundle.StringValue = "Hand";
                Transform introTransform = this._view.GetIntrodutionNode();
                guideBundle.ObjectValue = introTransform;
                OpenModule("Guide", guideBundle);
            }

            // The rank sign is queried again on every open.
            InitRankSign();

        }

        /// <summary>
        /// Undoes OnOpen: the same five handlers are unregistered, and the polling loop is stopped
        /// and cleared.
        /// </summary>
        public override void OnClose(Bundle bundle)
        {
            EventManager.UnRegister("change.redStone", OnRedStoneChange);
            EventManager.UnRegister("change.coin", OnCoinChange);
            EventManager.UnRegister("change.level", OnLevelChange);
            EventManager.UnRegister("change.player", OnPlayerChange);
            EventManager.UnRegister("change.rankSign", RefeshRankSign);

            this._view.StopBulletNotice();

            this._view.Hide();

            //stop 10s get bulletin
            if (m_getBulletinRoutine != null)
            {
                StopCoroutine(m_getBulletinRoutine);
                m_getBulletinRoutine = null;
            }

        }

        /// <summary>
        /// Both flags drop to false first, then two requests go out independently. Each response
        /// sets only its own flag and re-evaluates the sign from both, so the result is right
        /// whichever answer lands first. A failed or unsuccessful request leaves its flag false.
        /// </summary>
        public void InitRankSign()
        {
            Player player = CacheManager.GetData<Player>();

            _adventureActive = false;
            _fightActive = false;

            //getRank
            {

                GetAdventureSingleCoinTopReq getAdventureSingleCoinTopReq = new GetAdventureSingleCoinTopReq();
                Game.Common.FarmHttp.PostData<GetAdventureSingleCoinTopResp>
                (
                    FarmUrl.GetAdventureSingleCoinTop,
                    getAdventureSingleCoinTopReq,
                    (err, getAdventureSingleCoinTopResp) =>
                    {
                        if (err != null)
                        {

                            return;
                        }

                        if (getAdventureSingleCoinTopResp.ErrorCode == ErrorCode.Success)
                        {

                            Rank tItem = null;
                            // The player is looked up by id in the previous ranking; if absent, a
                            // new Rank holding the player's avatar, name and value 0 is used
                            // instead.
                            int index = getAdventureSingleCoinTopResp.Result.LastRank.FindIndex(x => x.PlayerID == player.PlayerID);
                            if (index == -1)
                            {
                                tItem = new Rank();
                                tItem.Avatar = player.Avatar;
                                tItem.NickName = player.NickName;
                                tItem.Value = 0;
                            }
                            else
                            {
                                tItem = getAdventureSingleCoinTopResp.Result.LastRank[index];
                            }

                            // Example: an entry with two items and IsReceive 0 sets the flag,
                            // while the same entry with IsReceive 1, or with no items, leaves it
                            // false.
                            this._adventureActive = tItem != null && tItem.Items != null && tItem.Items.Count > 0 && tItem.IsReceive == 0;

                            this._view.SetRankSignActive(this._adventureActive || this._fightActive);
                        }

                    },
                    this._view
                );
            }

            {

                GetFightCoinTopReq getFightCoinTopReq = new GetFightCoinTopReq();
                Game.Common.FarmHttp.PostData<GetFightCoinTopResp>
                (
                    FarmUrl.GetFightCoinTop,
                    getFightCoinTopReq,
                    (err, getFightCoinTopResp) =>
                    {
                        if (err != null)
                        {

                            return;
                        }

                        if (getFightCoinTopResp.ErrorCode == ErrorCode.Success)
                        {

                            Rank tItem = null;
                            int index = getFightCoinTopResp.Result.LastRank.FindIndex(x => x.PlayerID == player.PlayerID);
                            if (index == -1)
                            {
                                tItem = new Rank();
                                tItem.Avatar = player.Avatar;
                                tItem.NickName = player.NickName;
                                tItem.Value = 0;
                            }
                            else
                            {
                                tItem = getFightCoinTopResp.Result.LastRank[index];
                            }

                            // Same check as the adventure ranking, applied to the fight ranking.
                            this._fightActive = tItem != null && tItem.Items != null && tItem.Items.Count > 0 && tItem.IsReceive == 0;
                            this._view.SetRankSignActive(this._fightActive || this._adventureActive);
                        }

                    },
                    this._view
                );
            
            }

            

        }

        /// <summary>
        /// Clears the flag named by the bundle, "adventure" or "fight"; any other string just
        /// re-applies the current state.
        /// </summary>
        public void RefeshRankSign(Bundle bundle)
        {
            if (bundle.StringValue == "adventure")
            {
                _adventureActive = false;
            }
            else if(bundle.StringValue == "fight")
            {
                _fightActive = false;
            }

            this._view.SetRankSignActive(_adventureActive || _fightActive);

        }

        public void HideBottomUI(Bundle bundle)
        {
            this._view.HideBottomUI();
        }

        #region get bulletin

        /// <summary>
        /// The first request goes out immediately, then one every deltaTime seconds until
        /// m_getBulletinRoutine is cleared or the coroutine is stopped.
        /// </summary>
        private System.Collections.IEnumerator GetBulletin(float deltaTime)
        {
            while (m_getBulletinRoutine != null)
            {
                GetBulletin();
                yield return new WaitForSeconds(deltaTime);
            }
        }

        /// <summary>
        /// Errors and non-success codes are ignored, so the notice keeps its last text until a
        /// later poll succeeds.
        /// </summary>
        private void GetBulletin()
        {
            GetBulletinReq getBulletinReq = new GetBulletinReq();
            Game.Common.FarmHttp.PostData<GetBulletinResp>
            (
                FarmUrl.GetBulletin,
                getBulletinReq,
                (err, getBulletinResp) =>
                {
                    if (err != null)
                    {

                        return;
                    }

                    if (getBulletinResp.ErrorCode == ErrorCode.Success)
                    {
                        this._view.SetNotice(getBulletinResp.Result);

                    }
                },
                this._view
            );
        }
        #endregion

        /// <summary>
        /// Reads the level from the cached Player rather than from the bundle; OnRedStoneChange and
        /// OnCoinChange work the same way.
        /// </summary>
        private void OnLevelChange(Bundle bundle)
        {
            Player player = CacheManager.GetData<Player>();
            this._view.SetLevel(player.Level);
        }

        /// <summary>
        /// Uses the Player carried in the bundle and stores it, so a later head click passes this
        /// player to the User module.
        /// </summary>
        private void OnPlayerChange(Bundle bundle)
        {
            if (bundle != null && bundle.ObjectValue != null)
            {
                Player player = bundle.ObjectValue as Player;
                this._currentPlayer = player;

                this._view.SetName(player.NickName);
                this._view.SetId(player.PlayerID);
                this._view.SetLevel(player.Level);
                FarmTool.LoadHeadIcon(player.Avatar, sprite =>
                {
                    this._view.SetIcon(sprite);
                });

                //vip
                SetVipSpriteFrame(player.VipLevel);
            }
        }

        private void SetVipSpriteFrame(int vip)
        {
            this._view.SetVip(vip);
        }

        /// <summary>
        /// The red stone counter displays Player.Gold.
        /// </summary>
        private void OnRedStoneChange(Bundle bundle)
        {
            Player player = CacheManager.GetData<Player>();
            this._view.SetRedStone(player.Gold);
        }

        private void OnCoinChange(Bundle bundle)
        {
            Player player = CacheManager.GetData<Player>();
            this._view.SetCoin(player.Coin);
        }

        public void OnHomeClick()
        {
        }

        public void OnUserVipClick()
        {
            OpenModule("Vip");
        }

        public void OnUserHeadClick()
        {
            Bundle bundle = new Bundle();
            bundle.ObjectValue = this._currentPlayer;
            OpenModule("User", bundle);
        }

        public void OnShopClick()
        {
            OpenModule("Shop");
        }

        public void OnNoticeClick()
        {
            OpenModule("Notice");
        }

        public void OnWareHouseClick()
        {
            OpenModule("Warehouse");
        }

        public void OnServiceClick()
        {
            OpenModule("Service");
        }

        /// <summary>
        /// If the guide from a "guide-farmback" opening is active, it is ended first. Clearing the
        /// flag makes this run once, and the node is restored and Guide closed before Introdution
        /// opens.
        /// </summary>
        public void OnIntrodutionClick()
        {
            if (this._isGuideIntrodution)
            {
                this._isGuideIntrodution = false;
                this._view.RevertIntrodutionNode();
                CloseModule("Guide");
            }

            OpenModule("Introdution");
        }

        /// <summary>
        /// Opens Shop with "redStone" in the bundle; OnCoinAddClick opens the same module with
        /// "coin".
        /// </summary>
        public void OnRedStoneAddClick()
        {
            Bundle bundle = new Bundle();
            bundle.StringValue = "redStone";
            OpenModule("Shop", bundle);
        }

        public void OnSettingClick()
        {
            OpenModule("Setting");
        }

        public void OnCoinAddClick()
        {
            Bundle bundle = new Bundle();
            bundle.StringValue = "coin";
            OpenModule("Shop", bundle);
        }

        public void OnRankClick()
        {
            OpenModule("Rank");
        }
    }
}
