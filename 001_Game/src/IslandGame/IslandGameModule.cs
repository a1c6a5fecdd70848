/*
 * Runs the client side of a three-seat, turn-based board game room. OnLoad builds the views, the
 * effect and ore pools and the three player slots once, and OnOpen subscribes to socket pushes,
 * connects if needed and lays out the board from the room in the bundle or from the reconnect
 * snapshot. The ReceivePlayer, CancelAuto, Settlement, Mining and ExitRoom pushes are wrapped as
 * ProtocolExecuter items, and each handler is given item.OnComplete to call once its animation
 * ends. A dice push flows through OnPlayerDiceAction, OnDiceComplete, OnPlayerMove and
 * ExcuteMapEvent to OnPlayerDiceComplete, which syncs the player record and picks the next mover.
 * Local actions go out as HTTP posts. positions, mapPositionEffs and mapPositionOres are indexed
 * by board step, where step 0 is the start square and step n matches roomInfo.Maps[n - 1].
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.FarmNetData;
using LitJson;
using System;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game.IslandGame
{
    /// <summary>
    /// Each view bound in OnLoad receives this instance as its presenter, and the public On...Click
    /// methods are the entry points those views can call.
    /// </summary>
    public class IslandGameModule : Module, IIslandGamePresenter
    {
        /// <summary>
        /// Current room snapshot. OnOpen takes it from the bundle and OnConnectionPlayer replaces
        /// it from the server snapshot. Status 2 marks a finished game, after which the dice,
        /// mining, next-turn and cancel-auto posts return without sending anything.
        /// </summary>
        public AdventureRoom roomInfo;

        /// <summary>
        /// Holds one PositionHolder per ground child except the last, added in child order by
        /// OnGroundLoaded, so the list index is the board step. The last index is where
        /// OnDiceComplete caps forward movement.
        /// </summary>
        public List<PositionHolder> positions = new List<PositionHolder>();
        /// <summary>
        /// After InitView this holds exactly three slots: PlayerN on the map paired with PlayerN on
        /// the HUD. Most lookups here search by adventurePlayer.PlayerID, so they dereference each
        /// slot's adventurePlayer.
        /// </summary>
        public List<GamePlayer> gamePlayers = new List<GamePlayer>();

        /// <summary>
        /// Per-step map from effect type to the pooled MapEffect drawn on that square. A slot stays
        /// null until the first effect is placed there. ResetView nulls the slots but never shrinks
        /// the list.
        /// </summary>
        public List<Dictionary<string, MapEffect>> mapPositionEffs = new List<Dictionary<string, MapEffect>>();
        /// <summary>
        /// Holds at most one ore marker per step. OnPlayerMiningMoveComplete empties the slot
        /// before it animates the marker away, and InitMapEffect releases an old marker before
        /// storing a new one.
        /// </summary>
        public List<MapOre> mapPositionOres = new List<MapOre>();

        /// <summary>
        /// Pool for board markers, buff rings and the stop-in-place effect. Every effect taken with
        /// GetEffect is expected to come back through ReleaseEffect or ReleaseAll.
        /// </summary>
        public MapEffectManager effManager;
        /// <summary>
        /// Pool for ore markers, returned through ReleaseOre or ReleaseAll.
        /// </summary>
        public MapOreManager oreManager;

        private IslandGameView _view;
        private OreView _oreView;
        private GameWinView _winView;
        private GameLoseView _loseView;

        private Transform _nodeGround;
        private Transform _nodeGroundFront;
        private RectTransform _nodeContent;
        private RectTransform _nodeScrollContent;

        /// <summary>
        /// Resolves a handler by map type, or by 1000 for Type 3 event logs. Each handler logs and
        /// plays one server event inside ExcuteMapEvent.
        /// </summary>
        private MapEventManager _eventManager;

        /// <summary>
        /// Length of the turn countdown in seconds. It is multiplied by TimeSpan.TicksPerSecond, so
        /// 15 becomes 150,000,000 ticks after the current local time.
        /// </summary>
        private int _diceCountTime = 15;

        /// <summary>
        /// Set on every socket connect and cleared by the first ConnectionPlayer push after it, so
        /// only one snapshot per connection rebuilds the board.
        /// </summary>
        private bool _isFirstReceivePlayerWhenConnect;

        /// <summary>
        /// True only when OnOpen itself had to open the socket. In that case the board is built
        /// from the ConnectionPlayer snapshot instead of the bundle's room.
        /// </summary>
        private bool _isStartReconnect;

        /// <summary>
        /// Set when the snapshot that follows an OnOpen-started connect arrives, and cleared on
        /// every OnOpen.
        /// </summary>
        private bool _isStartConnectPlayerReceived;

        /// <summary>
        /// Runs before any OnOpen. It creates the pools and views, scales the map, builds the three
        /// player slots and preloads the audio clips that later calls play by path.
        /// </summary>
        public override void OnLoad(Bundle bundle)
        {
            // Pre-sizes both per-step lists with 109 null slots, because InitMapEffect and the
            // mining code write to them by step index and never add entries.
            for (int i = 0; i < 109; ++i)
            {
                mapPositionEffs.Add(null);
                mapPositionOres.Add(null);
            }

            _eventManager = new MapEventManager();
            effManager = new MapEffectManager();
            oreManager = new MapOreManager();

            // The view entity is loaded here and released in OnUnload, so OnOpen and OnClose only
            // show and hide it.
            RectTransform entity = Manager<ViewManager>.Instance.LoadViewEntity("IslandGameView");
            _view = new IslandGameView(entity);
            _view.SetPresenter(this);

            Transform widgetOre = _view.transform.Find("Content/OreView");
            _oreView = new OreView();
            _oreView.BindWidget(widgetOre);
            _oreView.SetPresenter(this);

            Transform widgetWin = _view.transform.Find("Content/WinView");
            _winView = new GameWinView();
            _winView.BindWidget(widgetWin);
            _winView.SetPresenter(this);

            Transform widgetLose = _view.transform.Find("Content/LoseView");
            _loseView = new GameLoseView();
            _loseView.BindWidget(widgetLose);
            _loseView.setPresenter(this);

            // The scroll content's size is the inner rect times MapScale, while the inner
            // content's scale is 100 times MapScale. For example, if MapScale were 0.5, an 800 by
            // 600 rect would give a 400 by 300 scroll area and a local scale of 50.
            _nodeScrollContent = _view.transform.Find("Content/Map/Viewport/Content") as RectTransform;
            _nodeContent = _nodeScrollContent.Find("Content") as RectTransform;
            Vector2 size = new Vector2(_nodeContent.rect.width * IslandGameConst.MapScale, _nodeContent.rect.height * IslandGameConst.MapScale);
            _nodeScrollContent.sizeDelta = size;
            _nodeContent.localScale = new Vector3(100 * IslandGameConst.MapScale, 100 * IslandGameConst.MapScale, 1);

            // Effects and ores are parented under the same inner content node as the ground and
            // players, so PositionHolder local positions copied onto them land on the matching
            // squares.
            effManager.SetEffectNode(_nodeContent);

            oreManager.SetRootNode(_nodeContent);
            // Player slots are created only here. OnOpen and ResetView reuse them, so calling
            // InitView again would append three more slots.
            InitView();

            // Each clip is registered with its path as its key. The PlayBgm and PlaySfx calls in
            // this file use the same strings.
            MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("audios/bgm_square_1", "audios/bgm_square_1");
            MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("audios/bg_map1", "audios/bg_map1");
            MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("audios/bg_map2", "audios/bg_map2");
            MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("audios/bg_map3", "audios/bg_map3");
            MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("audios/auto_ysz1", "audios/auto_ysz1");
            MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("audios/walk", "audios/walk");
            MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("audios/auto_sl", "audios/auto_sl");
            MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("audios/auto_sb", "audios/auto_sb");
            MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("audios/girl_hit", "audios/girl_hit");
            MonoAdapterManager<AudioPlusManager>.Instance.LoadAudioClip("audios/boy_hit", "audios/boy_hit");
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("IslandGameView");
        }

        /// <summary>
        /// Order matters here. ResetView clears leftovers from any earlier session. InitGround must
        /// build positions before Init and InitMapEffect read them. Protocol playback stays
        /// disabled until the board exists.
        /// </summary>
        public override void OnOpen(Bundle intent)
        {
            _view.ShowAsNoMask();
            Manager<AudioManager>.Instance.StopBgm();
            _isStartReconnect = false;
            _isStartConnectPlayerReceived = false;

            // Plain assignment replaces any previous connect and close hooks, so these two methods
            // become the ones the socket calls.
            FarmNet.OnNetConnect = OnNetConnect;
            FarmNet.OnNetClose = OnNetClose;
            // If the socket is already connected, the bundle's room is used and the board is built
            // at once. Otherwise the build waits for the snapshot that follows the connect.
            if (!FarmNet.IsConnected) {
                _isStartReconnect = true;
                FarmNet.Connect(GameConfig.ServerUrl + GameConfig.SocketServerUrl);
            }

            FarmNet.Subscribe("ReceivePlayer", OnReceivePlayer);
            FarmNet.Subscribe("CancelAuto", OnCancelAuto);
            FarmNet.Subscribe("Settlement", OnSettlement);
            FarmNet.Subscribe("LeaveGame", OnLeaveGame);
            FarmNet.Subscribe("ConnectionPlayer", OnConnectionPlayer);
            FarmNet.Subscribe("Mining", OnMining);
            FarmNet.Subscribe("ExitRoom", OnExitRoom);

            // A null bundle, or an ObjectValue that is not an AdventureRoom, leaves roomInfo null.
            // InitGround reads roomInfo.MapID right after, so the bundle must carry the room.
            roomInfo = intent != null ? intent.ObjectValue as AdventureRoom : null;

            _view.SetLogViewVisible(true);
            ResetView();
            // Queued protocols are held back until the board is built. They are re-enabled on the
            // non-reconnect path below, or by ResetView once OnConnectionPlayer has the reconnect snapshot.
            ProtocolExecuter.Disable();
            InitGround();

            if (!_isStartReconnect) {
                Init();
                InitMapEffect();
                // Only an intent whose StringValue is "start" writes the opening log line.
                // Re-entering a running game skips it.
                if (intent != null && intent.StringValue == "start") {
                    OnGameStart();
                }

                ProtocolExecuter.Enable();
            }
            else {
                // onConnectSuccess 里会有 Connection 通知，此时初始化在那里进行

            }
        }

        /// <summary>
        /// Removes every push subscription added in OnOpen. The socket is not stopped here, and the
        /// OnNetConnect and OnNetClose hooks stay assigned.
        /// </summary>
        public override void OnClose(Bundle bundle)
        {
            MonoAdapterManager<AudioPlusManager>.Instance.StopBgm();
            _view.Hide();
            FarmNet.UnSubscribe("ReceivePlayer", OnReceivePlayer);
            FarmNet.UnSubscribe("CancelAuto", OnCancelAuto);
            FarmNet.UnSubscribe("Settlement", OnSettlement);
            FarmNet.UnSubscribe("LeaveGame", OnLeaveGame);
            FarmNet.UnSubscribe("ConnectionPlayer", OnConnectionPlayer);
            FarmNet.UnSubscribe("Mining", OnMining);
            FarmNet.UnSubscribe("ExitRoom", OnExitRoom);
        }

        // 这个是和服务器通信的连接
        private void OnNetConnect() {
            // Arms the one-shot flag read by OnConnectionPlayer before the connection id is
            // posted, so the snapshot that follows this connect is accepted.
            _isFirstReceivePlayerWhenConnect = true;
            OnNetConnectSuccess();

        }

        private void OnNetClose() {

        }

        /// <summary>
        /// Posts the socket's ConnectionId to the HTTP endpoint. Success needs no client action. A
        /// transport error (err not null) is ignored. Any other error code stops the socket and
        /// posts a dialog whose ok button switches from this module back to Island.
        /// </summary>
        private void OnNetConnectSuccess() {
            AdventureConnectionPlayerReq req = new AdventureConnectionPlayerReq()
            {
                ConnectionID = FarmNet.ConnectionId
            };
            FarmHttp.PostData<AdventureConnectionPlayerResp>(FarmUrl.AdventureConnectionPlayer, req, (err, adventureConnectionPlayerResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (adventureConnectionPlayerResp.ErrorCode == ErrorCode.Success)
                {
                }
                else
                {
                    FarmNet.Stop();
                    // 游戏已经结束，退出
                    Bundle finalBundle = new Bundle();
                    finalBundle.StringValue = "游戏已经结束或被解散,退出房间？";
                    finalBundle.stringDict["ok"] = "确定";
                    finalBundle.callbackDict["ok"] = () =>
                    {
                        CloseModule("IslandGame");
                        OpenModule("Island");
                    };
                    EventManager.Post("Dialog", finalBundle);
                }

            });
        }

        /// <summary>
        /// Returns the board to empty without destroying the ground. It kills the camera tween,
        /// hides overlays and dice, clears logs, nulls the per-step slots, releases every pooled
        /// effect and ore, resets the protocol queue and resets each player slot.
        /// </summary>
        public void ResetView()
        {
            DOTween.Kill(_nodeScrollContent);
            _view.HidePositionInfo();
            _winView.Hide();
            _loseView.Hide();
            // Slots are nulled in place rather than removed, which keeps the 109-slot length that
            // step indexing relies on.
            for (int i = 0; i < mapPositionEffs.Count; i++)
            {
                mapPositionEffs[i] = null;
            }
            for (int i = 0; i < mapPositionOres.Count; i++)
            {
                mapPositionOres[i] = null;
            }
            _view.ClearLogs();
            _view.StopDice();
            // The slot lists are nulled before the pools take everything back, so no per-step
            // entry still points at a pooled object that may be handed out again.
            effManager.ReleaseAll();
            oreManager.ReleaseAll();
            ProtocolExecuter.Reset();
            for (int i = 0; i < gamePlayers.Count; i++)
            {
                GamePlayer gamePlayer = gamePlayers[i];
                gamePlayer.Reset();
            }
        }

        /// <summary>
        /// Pairs the map node Content/Map/Viewport/Content/Content/PlayerN with the HUD node
        /// Content/PlayerN for N = 0, 1 and 2. The fixed count of three is what later loops over
        /// gamePlayers assume.
        /// </summary>
        private void InitView()
        {
            for (int i = 0; i < 3; i++)
            {
                Transform node = _view.transform.Find("Content/Map/Viewport/Content/Content/Player" + i);
                Transform nodeView = _view.transform.Find("Content/Player" + i);
                GamePlayer gamePlayer = new GamePlayer(node);
                gamePlayer.bindViewNode(nodeView);
                gamePlayers.Add(gamePlayer);
            }
        }

        /// <summary>
        /// Fills the player slots from roomInfo, picks the background track, spawns each character
        /// model and finds the turn owner. If the turn owner is the local player, it starts the
        /// countdown and may mine or roll automatically.
        /// </summary>
        private void Init()
        {
            Player player = CacheManager.GetData<Player>();
            _view.SetCoin(player.Coin);

            // MapID 1 and 2 have their own track. Any other value, including 0 or 4, plays
            // bg_map3.
            if (roomInfo.MapID == 1)
            {
                MonoAdapterManager<AudioPlusManager>.Instance.PlayBgm("audios/bg_map1");
            }
            else if (roomInfo.MapID == 2)
            {
                MonoAdapterManager<AudioPlusManager>.Instance.PlayBgm("audios/bg_map2");
            }
            else
            {
                MonoAdapterManager<AudioPlusManager>.Instance.PlayBgm("audios/bg_map3");
            }

            // Slot i mirrors roomInfo.Players[i]. A null entry hides that slot's map node instead
            // of filling its labels.
            for (int i = 0; i < roomInfo.Players.Count; i++)
            {
                GamePlayer gamePlayer = gamePlayers[i];
                gamePlayer.DoIdle();

                AdventurePlayer adventurePlayer = roomInfo.Players[i];
                gamePlayer.adventurePlayer = adventurePlayer;

                if (gamePlayer.adventurePlayer != null)
                {
                    gamePlayer.node.gameObject.SetActive(true);
                    gamePlayer.labelName.text = gamePlayer.adventurePlayer.NickName;
                    gamePlayer.labelStep.text = gamePlayer.adventurePlayer.Step.ToString();
                    // Auto == 1 means the player is on automatic play, and the auto badge follows
                    // that flag.
                    gamePlayer.nodeAuto.gameObject.SetActive(gamePlayer.adventurePlayer.Auto == 1);
                    // HP at or below zero shows the dead marker.
                    gamePlayer.SetDeadActive(gamePlayer.adventurePlayer.HP <= 0);

                    string path = "Textures/IconPlayer/" + gamePlayer.adventurePlayer.ModelID;
                    Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(path);
                    gamePlayer.spriteHead.sprite = sprite;

                    gamePlayer.UpdateHp();

                    gamePlayer.SetBuffIcons(gamePlayer.adventurePlayer.Buff);

                    // 玩家外圈
                    for (int j = 0; j < gamePlayer.adventurePlayer.Buff.Count; j++)
                    {
                        PlayerBuff buff = gamePlayer.adventurePlayer.Buff[j];
                        // Buffs with Enum 0 or below get no ring, and neither do enums that
                        // GetBuffEffectType maps to null.
                        if (buff.Buff.Enum <= 0)
                        {
                            continue;
                        }

                        string typeBuff = GetBuffEffectType(buff);
                        if (string.IsNullOrEmpty(typeBuff))
                        {
                            continue;
                        }
                        // Each ring is reparented under the player node at z -0.01 so it moves
                        // with the character. It is stored in buffEffects under its type so
                        // OnPlayerDiceComplete can release it when the server stops reporting the
                        // buff.
                        MapEffect mapEff = effManager.GetEffect(typeBuff);
                        mapEff.node.gameObject.SetActive(true);
                        mapEff.node.SetParent(gamePlayer.node);
                        mapEff.node.localScale = Vector3.one;
                        mapEff.node.localPosition = new Vector3(0, 0, -0.01f);
                        gamePlayer.buffEffects[typeBuff] = mapEff;
                    }
                }
                else
                {
                    gamePlayer.node.gameObject.SetActive(false);
                }
            }

            // 玩家
            for (int i = 0; i < 3; i++)
            {
                GamePlayer gamePlayer = gamePlayers[i];
                // Every slot's character model is rebuilt. The old entity is destroyed and
                // PrefabsPlayerMap/Player{ModelID - 1} is instantiated, so ModelID 1 loads
                // Player0. The model is placed as the first child at 1.2 times scale.
                gamePlayer.DestroyPlayerEntity();
                GameObject go = Manager<ResManager>.Instance.Load<GameObject>(string.Format("PrefabsPlayerMap/Player{0}", gamePlayer.adventurePlayer.ModelID - 1));
                Transform trans = GameObject.Instantiate(go).transform;
                trans.SetParent(gamePlayer.node);
                trans.localPosition = Vector2.zero;
                trans.localScale = 1.2f * Vector2.one;
                trans.SetSiblingIndex(0);
                gamePlayer.SetPlayerEntity(trans);
            }

            // 当前回合玩家
            GamePlayer nowSortGamePlayer = null;
            // The turn owner is the living player (HP not 0) with the lowest Sort, and a tie keeps
            // the earlier slot. Example: Sorts 2, 1 and 3 with the second player dead picks the
            // first slot.
            for (int i = 0; i < gamePlayers.Count; i++)
            {
                GamePlayer gamePlayer = gamePlayers[i];
                if (gamePlayer.adventurePlayer.HP == 0)
                {
                    continue;
                }

                if (nowSortGamePlayer == null)
                {
                    nowSortGamePlayer = gamePlayer;
                }
                else
                {
                    if (nowSortGamePlayer.adventurePlayer.Sort > gamePlayer.adventurePlayer.Sort)
                    {
                        nowSortGamePlayer = gamePlayer;
                    }
                }
            }

            // Only the turn owner's own client gets the dice button and the HUD countdown. The
            // countdown runs from the local clock, not from a server time.
            if (nowSortGamePlayer != null && player.PlayerID == nowSortGamePlayer.adventurePlayer.PlayerID)
            {
                _view.SetBtnDiceActive(true);
                long startTicks = DateTime.Now.Ticks;
                long endTicks = startTicks + _diceCountTime * TimeSpan.TicksPerSecond;
                _view.StartCount(startTicks, endTicks);
                // Auto == 0 means the client acts for itself. On an ore square it either mines
                // automatically or shows the ore prompt, and when AutoDice is on it rolls at once.
                if (nowSortGamePlayer.adventurePlayer.Auto == 0) {
                    PlayerInfo info = PlayerInfo.Instance;
                    // Step counts from the start square, so the square's record is Maps[Step - 1].
                    // Step 0 has no record and leaves map null.
                    int mapIndex = nowSortGamePlayer.adventurePlayer.Step - 1;
                    AdventureMap map = null;
                    if (mapIndex >= 0 && mapIndex < roomInfo.Maps.Count) {
                        map = roomInfo.Maps[mapIndex];
                    }
                    if (map != null && map.TempType == 2) {
                        GoodsConfig config = CacheManager.GetData<GoodsConfig>("GoodsConfig");
                        GoodsItem item = config.data.Find(x => x.ItemID == map.TempEnum);
                        // The price is the unit Coin of the goods item whose ItemID equals
                        // TempEnum, times TempCount. For example, 20 times 3 is 60. Auto-mining
                        // needs strictly more coins, so a player holding exactly 60 gets no
                        // automatic mining.
                        int price = item.Coin * map.TempCount;
                        if (info.AutoOre.Value) {
                            if (player.Coin > price) {
                                OnGetOreClick();
                            }
                        }
                        else {
                            _oreView.SetOre(map.TempEnum, map.TempCount);
                            _oreView.SetLabel(string.Format("需消耗{0}阳光币雇佣劳工开采", price));
                            _oreView.Show();
                        }
                    }
                    if (info.AutoDice.Value) {
                        OnDiceClick();
                    }
                }
            }
            else
            {
                _view.SetBtnDiceActive(false);
                _view.StopCount();
            }

            // The local player is expected in one of the slots, because the lines below read
            // me.adventurePlayer directly.
            GamePlayer me = gamePlayers.Find(x => x.adventurePlayer.PlayerID == player.PlayerID);
            // Cancel-auto shows only for a living player on auto. A local player with HP exactly 0
            // gets the close and look buttons instead.
            _view.SetCancelAutoActive(me.adventurePlayer.Auto == 1 && me.adventurePlayer.HP != 0);
            _view.SetBtnCloseActive(me.adventurePlayer.HP == 0);
            _view.SetLookActive(me.adventurePlayer.HP == 0);

            // Every client shows the turn owner's own countdown, while only the owner's client got
            // the dice countdown above.
            if (nowSortGamePlayer != null)
            {
                long startTicks = DateTime.Now.Ticks;
                long endTicks = startTicks + _diceCountTime * TimeSpan.TicksPerSecond;
                nowSortGamePlayer.StartCount(startTicks, endTicks);
            }
        }

        /// <summary>
        /// Keeps the current ground if its GameObject name contains the MapID text. Otherwise it
        /// destroys the ground and its detached Front layer, empties positions and instantiates
        /// PrefabsMap/Ground{MapID}. The check is a substring test on the instance name, which
        /// Unity builds from the prefab name plus "(Clone)".
        /// </summary>
        private void InitGround()
        {
            if (_nodeGround == null || _nodeGround.gameObject.name.IndexOf(roomInfo.MapID.ToString()) == -1)
            {
                if (_nodeGround != null) {

                    // OnGroundLoaded moved the Front layer out beside the ground, so destroying
                    // the ground alone would not remove it.
                    GameObject.Destroy(_nodeGroundFront.gameObject);
                    GameObject.Destroy(_nodeGround.gameObject);
                    _nodeGround = null;
                    _nodeGroundFront = null;
                    positions.Clear();
                }

                GameObject go = Manager<ResManager>.Instance.Load<GameObject>(string.Format("PrefabsMap/Ground{0}", roomInfo.MapID));
                _nodeGround = GameObject.Instantiate(go).transform;
                _nodeGround.gameObject.SetActive(true);
                _nodeGround.SetParent(_nodeContent);
                _nodeGround.localScale = Vector3.one;
                // The ground sits at z 2 as the first sibling. Every other board layer placed in
                // this file has a smaller z: players 0, effects 1 or -1, ores 1.8.
                _nodeGround.localPosition = new Vector3(0, 0, 2);
                _nodeGround.SetSiblingIndex(0);
                // Runs only for a freshly instantiated ground, so positions is rebuilt once per
                // ground instance.
                OnGroundLoaded();
            }
        }

        /// <summary>
        /// Places each player on its step square facing the next square, snaps the camera to the
        /// local player, then draws square markers from roomInfo.Maps and the static per-map
        /// config. Index 0 of pointConfigs is the start square and has no Maps entry, so Maps[i -
        /// 1] is read only when i is above 0.
        /// </summary>
        private void InitMapEffect()
        {
            // 初始化玩家初始位置
            for (int i = 0; i < gamePlayers.Count; i++)
            {
                GamePlayer gamePlayer = gamePlayers[i];
                if (gamePlayer.adventurePlayer != null)
                {
                    PositionHolder pos = positions[gamePlayer.adventurePlayer.Step];
                    gamePlayer.node.localPosition = new Vector3(pos.transform.localPosition.x, pos.transform.localPosition.y, 0);
                    // The last square has no next square, so the facing is taken from the previous
                    // square toward the player instead.
                    if (gamePlayer.adventurePlayer.Step == positions.Count - 1)
                    {
                        PositionHolder posFront = positions[gamePlayer.adventurePlayer.Step - 1];
                        UpdatePlayerDirection(gamePlayer, posFront.transform.localPosition, gamePlayer.node.localPosition);
                    }
                    else
                    {
                        PositionHolder pos2 = positions[gamePlayer.adventurePlayer.Step + 1];
                        UpdatePlayerDirection(gamePlayer, gamePlayer.node.localPosition, pos2.transform.localPosition);
                    }

                    gamePlayer.DoIdle();
                }
            }

            Player player = CacheManager.GetData<Player>();
            GamePlayer me = null;
            for (int i = 0; i < gamePlayers.Count; i++)
            {
                GamePlayer gamePlayer = gamePlayers[i];
                if (gamePlayer.adventurePlayer != null && player.PlayerID == gamePlayer.adventurePlayer.PlayerID)
                {
                    me = gamePlayer;
                }
            }

            // If no slot belongs to the local player, slot 0 is used for the first camera
            // position.
            if (me == null)
            {
                me = gamePlayers[0];
            }

            SetContentPosition(me.node.position);

            // mapEffectConfigs is indexed by MapID - 1, so MapID 1 uses entry 0. The loop runs
            // over pointConfigs, so positions needs at least as many entries.
            MapEffectConfig mapEffectConfig = IslandGameConst.mapEffectConfigs[roomInfo.MapID - 1];
            for (int i = 0; i < mapEffectConfig.pointConfigs.Length; i++)
            {
                if (i != 0)
                {
                    AdventureMap map = roomInfo.Maps[i - 1];
                    // Types 3 and 4 carry an event whose effect type comes from
                    // eventDetailConfigs. A showType of 1 places the effect at z -1, and any other
                    // value or a missing config places it at z 1.
                    if (map.Type == 3 || map.Type == 4)
                    {
                        EventDetailConfig edc = IslandGameConst.eventDetailConfigs.Find(x => x.detailId == map.EventDetailID);
                        if (edc != null)
                        {
                            string effectType = edc.effectType;
                            MapEffect mapEff = effManager.GetEffect(effectType);
                            mapEff.node.gameObject.SetActive(true);
                            mapEff.node.localScale = Vector3.one;
                            PositionHolder posH = positions[i];
                            Vector3 posDebuffTemp = posH.transform.localPosition;
                            EffectShowTypeConfig effC = IslandGameConst.effectShowTypeConfigs.Find(x => x.type == effectType);
                            if (effC != null && effC.showType == 1)
                            {
                                posDebuffTemp.z = -1;
                                mapEff.node.localPosition = posDebuffTemp;
                            }
                            else
                            {
                                posDebuffTemp.z = 1f;
                                mapEff.node.localPosition = posDebuffTemp;
                            }

                            // Each square's dictionary is created on first use and keyed by effect
                            // type, so a square holds one reference per type.
                            if (mapPositionEffs[i] == null)
                            {
                                var dir = new Dictionary<string, MapEffect>();
                                mapPositionEffs[i] = dir;
                            }

                            mapPositionEffs[i][effectType] = mapEff;
                        }
                    }

                    // TempType 1 draws a LuZhang marker, and OnDiceComplete also treats that
                    // square as one that ends movement. TempType 2 draws an ore marker that shows
                    // its count.
                    if (map.TempType != 0)
                    {
                        if (map.TempType == 1)
                        {
                            MapEffect mapEff = effManager.GetEffect("LuZhang");
                            mapEff.node.gameObject.SetActive(true);
                            mapEff.node.localScale = Vector3.one;
                            PositionHolder posH = positions[i];
                            Vector3 posDebuffTemp = posH.transform.localPosition;
                            posDebuffTemp.z = 1;
                            mapEff.node.localPosition = posDebuffTemp;

                            if (mapPositionEffs[i] == null)
                            {
                                var dir = new Dictionary<string, MapEffect>();
                                mapPositionEffs[i] = dir;
                            }

                            mapPositionEffs[i]["LuZhang"] = mapEff;
                        }
                        else if (map.TempType == 2)
                        {
                            // TempEnum 4 and 5 pass through as ore ids 4 and 5. Every other value,
                            // including 0, is drawn as id 6.
                            int oreId = 0;
                            if (map.TempEnum == 4)
                            {
                                oreId = 4;
                            }
                            else if (map.TempEnum == 5)
                            {
                                oreId = 5;
                            }
                            else
                            {
                                oreId = 6;
                            }

                            MapOre mapOre = oreManager.GetOre();
                            mapOre.node.gameObject.SetActive(true);
                            mapOre.node.localScale = Vector3.one;
                            PositionHolder posH = positions[i];
                            Vector3 posOreTemp = posH.transform.localPosition;
                            posOreTemp.z = 1.8f;
                            mapOre.node.localPosition = posOreTemp;

                            // An ore already in this slot is returned to the pool before the new
                            // one replaces it.
                            if (mapPositionOres[i] != null)
                            {
                                oreManager.ReleaseOre(mapPositionOres[i]);
                            }

                            mapPositionOres[i] = mapOre;
                            mapOre.SetCount(map.TempCount);
                            mapOre.SetId(oreId);
                        }
                    }
                }

                // Static point effects with showType 2 are drawn for every index, including the
                // start square. A null pointConfig gives a null type, which the eff != null test
                // filters out.
                MapPointEffectConfig pointConfig = mapEffectConfig.pointConfigs[i];
                string eff = pointConfig?.type;
                EffectShowTypeConfig effectShowTypeConfig = IslandGameConst.effectShowTypeConfigs.Find(x => x.type == eff);
                if (effectShowTypeConfig != null && effectShowTypeConfig.showType == 2 && eff != null)
                {
                    MapEffect mapEff = effManager.GetEffect(eff);
                    if (mapEff != null)
                    {
                        mapEff.node.gameObject.SetActive(true);
                        mapEff.node.localScale = Vector3.one;
                        PositionHolder posH = positions[i];
                        Vector3 posOreTemp = posH.transform.localPosition;
                        posOreTemp.z = 1;
                        mapEff.node.localPosition = posOreTemp;

                        if (mapPositionEffs[i] == null)
                        {
                            var dir = new Dictionary<string, MapEffect>();
                            mapPositionEffs[i] = dir;
                        }

                        mapPositionEffs[i][eff] = mapEff;
                    }
                    else
                    {
                        // If the pool yields no effect, the type is logged and the square stays
                        // unmarked.
                        Debug.Log(eff);
                    }
                }
                else
                {

                }
            }
        }

        /// <summary>
        /// Turns every ground child except the last into a PositionHolder, nudged to z -0.1
        /// relative to its prefab position. Each one gets a tap handler that shows the square's
        /// event description and a ring sprite chosen from its point config. Afterwards the Front
        /// child is moved out beside the ground.
        /// </summary>
        private void OnGroundLoaded()
        {
            MapEffectConfig mapEffectConfig = IslandGameConst.mapEffectConfigs[roomInfo.MapID - 1];

            for (int i = 0; i < _nodeGround.childCount - 1; i++)
            {
                // pointConfigs[i] is read for every square, so the config needs at least
                // childCount - 1 entries.
                MapPointEffectConfig pointConfig = mapEffectConfig.pointConfigs[i];

                Transform child = _nodeGround.GetChild(i);
                PositionHolder pos = new PositionHolder(child);
                pos.transform.localPosition = pos.transform.localPosition + new Vector3(0, 0, -0.1f);
                positions.Add(pos);
                // index copies i so each listener keeps its own square. Taps on the start square
                // (0) do nothing.
                int index = i;
                pos.btnNode.onClick.AddListener(() =>
                {
                    if (index == 0)
                    {
                        return;
                    }

                    int mapIndex = index - 1;
                    AdventureMap map = null;
                    if (mapIndex >= 0 && mapIndex < roomInfo.Maps.Count) {
                        map = roomInfo.Maps[mapIndex];
                    }

                    string eff = null;
                    // Event squares take their preview effect type from the event detail config.
                    // Other squares use the static point config's type.
                    if (map != null && map.Type == 3 || map.Type == 4)
                    {
                        EventDetailConfig edc = IslandGameConst.eventDetailConfigs.Find(x => x.detailId == map.EventDetailID);
                        if (edc != null)
                        {
                            eff = edc.effectType;
                        }
                    }
                    else
                    {
                        eff = pointConfig?.type;
                    }

                    // Nothing is shown unless the square has EventDetails with non-empty Content.
                    // The Description, not Content, is displayed. When an effect type is known, a
                    // pooled preview effect is passed along with the UI offset and scale from its
                    // EffectShowTypeConfig.
                    if (map.EventDetails != null && !string.IsNullOrEmpty(map.EventDetails.Content)) {
                        // 刷新信息
                        MapEffect mapEff = null;
                        if (!string.IsNullOrEmpty(eff)) {
                            mapEff = effManager.GetEffect(eff);
                            EffectShowTypeConfig cc = IslandGameConst.effectShowTypeConfigs.Find(x => x.type == eff);
                            _view.ShowPositionInfo(map.EventDetails.Description, mapEff, effManager, cc.uiOffsetPos, cc.uiScale);                        
                        }
                        else {
                            _view.ShowPositionInfo(map.EventDetails.Description, null, effManager, Vector2.zero, 0);
                        }
                    }
                });

                // 坑位图标
                string path = "Textures/IconPoint/quan_whirt";
                if (pointConfig != null)
                {
                    if (pointConfig.effect == 0)
                    {
                        path = "Textures/IconPoint/quan_whirt";
                    }
                    else if (pointConfig.effect == -1)
                    {
                        path = "Textures/IconPoint/quan_red";
                    }
                    else
                    {
                        path = "Textures/IconPoint/quan_green";
                    }
                }

                // Squares 0 and 1 and the last square keep their prefab sprite. Every fifth square
                // also keeps it unless its config has a non-zero effect, in which case it is
                // stretched to 2.3 by 1.7 and given the ring. With 30 children, squares 2 to 27
                // qualify, and 5, 10, 15, 20 and 25 take the stretched branch.
                if (i != 0 && i != 1 && i != _nodeGround.childCount - 2)
                {
                    if (i % 5 != 0)
                    {
                        Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(path);
                        pos.image.sprite = sprite;

                    }
                    else
                    {
                        // 变小
                        if (pointConfig != null && pointConfig.effect != 0)
                        {
                            pos.transform.localScale = new Vector3(2.3f, 1.7f);
                            Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(path);
                            pos.image.sprite = sprite;
                        }
                    }
                }
            }

            // Front is detached, given a z offset of -2 and made the last child of the content
            // node, so it is ordered after the ground, players and effects.
            _nodeGroundFront = _nodeGround.Find("Front");
            if (_nodeGroundFront != null)
            {
                _nodeGroundFront.SetParent(_nodeGround.parent);
                _nodeGroundFront.localPosition = _nodeGroundFront.localPosition + new Vector3(0, 0, -2);
                _nodeGroundFront.SetSiblingIndex(_nodeGroundFront.parent.childCount);
            }
        }

        /// <summary>
        /// Snaps the scroll content with no tween. It is used for every-frame camera follow during
        /// walks and for the first placement.
        /// </summary>
        private void SetContentPosition(Vector3 playerWorldPosition)
        {
            _nodeScrollContent.localPosition = GetContentPosition(playerWorldPosition);
        }

        /// <summary>
        /// Tweens the scroll content over 0.2 seconds after an optional delay, and disables map
        /// dragging until the tween completes. A new call kills the running tween first. A killed
        /// DOTween tween does not fire OnComplete, so that earlier call's onComplete is not
        /// invoked.
        /// </summary>
        private void MoveContentPosition(Vector2 playerWorldPosition, Action onComplete = null, float delay = 0)
        {
            DOTween.Kill(_nodeScrollContent);
            _view.SetMapControlable(false);
            Vector3 pos = GetContentPosition(playerWorldPosition);
            _nodeScrollContent.DOLocalMove(pos, 0.2f).SetDelay(delay).OnComplete(() =>
            {
                _view.SetMapControlable(true);
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        /// <summary>
        /// Converts the target's world position into scroll-content space and negates it, which
        /// brings that point to the viewport's origin. Each axis is then clamped to half the
        /// overflow. Example: 2000-wide content in a 1000-wide viewport allows x from -500 to 500,
        /// so a target at local x 800 gives -800, which is clamped to -500.
        /// </summary>
        private Vector3 GetContentPosition(Vector2 playerWorldPosition)
        {
            Vector3 endPoint = _nodeScrollContent.InverseTransformPoint(playerWorldPosition);
            Vector3 newPoint = new Vector3(-endPoint.x, -endPoint.y, 0);
            RectTransform viewPort = _nodeScrollContent.parent as RectTransform;
            //获取范围
            if (newPoint.x > 0)
            {
                newPoint.x = Mathf.Min((_nodeScrollContent.rect.width - viewPort.rect.width) * 0.5f, newPoint.x);
            }
            else
            {
                newPoint.x = Mathf.Max(-(_nodeScrollContent.rect.width - viewPort.rect.width) * 0.5f, newPoint.x);
            }

            if (newPoint.y > 0)
            {
                newPoint.y = Mathf.Min((_nodeScrollContent.rect.height - viewPort.rect.height) * 0.5f, newPoint.y);
            }
            else
            {
                newPoint.y = Mathf.Max(-(_nodeScrollContent.rect.height - viewPort.rect.height) * 0.5f, newPoint.y);
            }

            return newPoint;
        }

        /// <summary>
        /// Names slot 0 as first to move. It reads slot order, not Sort.
        /// </summary>
        private void OnGameStart()
        {
            GameLog log = new GameLog();
            log.pieces.Add(new GameLogPiece()
            {
                log = "游戏开始,",
                color = "white",
            });
            log.pieces.Add(new GameLogPiece()
            {
                log = gamePlayers[0].adventurePlayer.NickName,
                color = IslandGameConst.LogYellowColor,
            });
            log.pieces.Add(new GameLogPiece()
            {
                log = "先手",
                color = "white",
            });

            _view.AddLog(log);
        }

        /// <summary>
        /// Shared exit path after leaving: this module closes and the Island module opens.
        /// </summary>
        private void OnQuitRoomSuccess()
        {
            CloseModule("IslandGame");
            OpenModule("Island");
        }

        /// <summary>
        /// Handles a queued ReceivePlayer push. It disables local dice input, moves the mover's
        /// node to the highest sibling index among player nodes, then branches: a player already on
        /// the final map step only recentres, a first die of 0 plays the stay-in-place effect, and
        /// anything else runs the dice animation and hands off to OnDiceComplete. onComplete is
        /// passed down every branch, either directly or after the animation.
        /// </summary>
        public void OnPlayerDiceAction(ReceivePlayer receivePlayer, Action onComplete)
        {
            _view.SetBtnDiceActive(false);
            _oreView.Hide();
            _view.StopCount();

            GamePlayer gamePlayer = gamePlayers.Find(x => x.adventurePlayer.PlayerID == receivePlayer.Player.PlayerID);
            gamePlayer.node.SetSiblingIndex(GetPlayerMaxSiblingIndex());
            gamePlayer.StopCount();

            // Step equal to Maps.Count is the final square. This branch calls onComplete without
            // going through OnPlayerDiceComplete, so the slot keeps its current record.
            if (gamePlayer.adventurePlayer.Step == roomInfo.Maps.Count)
            {
                //胜利
                MoveContentPosition(gamePlayer.node.localPosition);
                if (onComplete != null)
                {
                    onComplete();
                }

                Debug.Log("step max");
            }
            else
            {
                // A first die of 0 is handled as staying in place. The dice animation is skipped
                // and no step is taken.
                if (receivePlayer.Player.Dice[0] == 0)
                {
                    GameLog log = new GameLog();
                    log.pieces.Add(new GameLogPiece()
                    {
                        log = gamePlayer.adventurePlayer.NickName,
                        color = IslandGameConst.LogYellowColor,
                    });
                    log.pieces.Add(new GameLogPiece()
                    {
                        log = ":触发停留，停留原地",
                        color = IslandGameConst.LogRedColor,
                    });

                    _view.AddLog(log);

                    MoveContentPosition(gamePlayer.node.position, () =>
                    {
                        MapEffect mapEff = effManager.GetEffect("FengZhiLi");
                        mapEff.node.gameObject.SetActive(true);
                        mapEff.node.localPosition = gamePlayer.node.localPosition;

                        EffectShowTypeConfig effC = IslandGameConst.effectShowTypeConfigs.Find(x => x.type == "FengZhiLi");
                        // A showType of 1 orders the effect just after the player node among its
                        // siblings, and any other value orders it just before.
                        if (effC.showType == 1)
                        {
                            mapEff.node.SetSiblingIndex(gamePlayer.node.GetSiblingIndex() + 1);
                        }
                        else
                        {
                            mapEff.node.SetSiblingIndex(gamePlayer.node.GetSiblingIndex() - 1);
                        }

                        // The effect's own completion releases it back to the pool and only then
                        // finishes the turn, so the turn does not end until the effect has played.
                        mapEff.SetCompleteCallback(() =>
                        {
                            mapEff.node.gameObject.SetActive(false);
                            effManager.ReleaseEffect(mapEff);
                            OnPlayerDiceComplete(gamePlayer, receivePlayer);
                            if (onComplete != null)
                            {
                                onComplete();
                            }
                        });
                    });
                }
                else
                {
                    MoveContentPosition(gamePlayer.node.position);
                    MonoAdapterManager<AudioPlusManager>.Instance.PlaySfx("audios/auto_ysz1");
                    _view.StartDice(receivePlayer.Player.Dice, () =>
                    {
                        OnDiceComplete(receivePlayer, onComplete);
                    });
                }
            }
        }

        //骰子动画结束
        private void OnDiceComplete(ReceivePlayer receivePlayer, Action onComplete)
        {
            GamePlayer gamePlayer = gamePlayers.Find(x => x.adventurePlayer.PlayerID == receivePlayer.Player.PlayerID);
            for (int i = 0; gamePlayer.adventurePlayer.Buff != null && i < gamePlayer.adventurePlayer.Buff.Count; i++)
            {
                PlayerBuff buff = gamePlayer.adventurePlayer.Buff[i];
                if (buff.Buff.Enum == 1)
                {
                    buff.NowRound--;
                    if (buff.NowRound == 0)
                    {
                        gamePlayer.adventurePlayer.Buff.Remove(buff);
                    }

                    gamePlayer.SetBuffIcons(gamePlayer.adventurePlayer.Buff);

                    if (onComplete != null) {
                        onComplete();
                    }
                    return;
                }
            }

            // With no stop buff, the distance is the sum of all dice values, so a roll of 3 and 4
            // gives 7.
            int step = 0;
            for (int i = 0; i < receivePlayer.Player.Dice.Count; i++)
            {
                step += receivePlayer.Player.Dice[i];
            }

            // Checks each square ahead in turn. From Step 10 with a roll of 5, squares 11 to 15
            // are checked, and a LuZhang on square 13 cuts the step to 3. Reaching index
            // positions.Count - 1 stops there, so a roll never passes the last square.
            for (int i = 1; i <= step; i++)
            {
                int index = gamePlayer.adventurePlayer.Step + i;
                if (index == positions.Count - 1)
                {
                    step = i;
                    break;
                }

                if (roomInfo.Maps[index - 1].TempType == 1)
                {
                    // lu zhang
                    step = i;
                    break;
                }
            }
            // The log shows the destination before the walk, because adventurePlayer.Step only
            // advances inside the OnPlayerMove callback.
            string step2 = (gamePlayer.adventurePlayer.Step + step).ToString();
            GameLog log = new GameLog();
            log.pieces.Add(new GameLogPiece()
            {
                log = gamePlayer.adventurePlayer.NickName,
                color = IslandGameConst.LogYellowColor,
            });
            string log2 = string.Format(":移动至{0}", step2);
            log.pieces.Add(new GameLogPiece()
            {
                log = log2,
                color = "white",
            });

            _view.AddLog(log);

            OnPlayerMove(gamePlayer, step, () =>
            {
                // Step is advanced only after the walk, because OnPlayerMove reads the starting
                // square from it.
                gamePlayer.adventurePlayer.Step += step;

                // Regroups the event logs. Each Type 2 entry is attached to the buffEventLogs of
                // the nearest earlier non-Type 2 entry and then removed from the main list.
                // Example: types [1, 2, 2, 3] become [1, 3], with both Type 2 entries under the
                // Type 1 entry. A Type 2 entry with no earlier entry is removed and attached
                // nowhere.
                List<EventLog> logs = new List<EventLog>();
                EventLog lastEventLog = null;
                for (int i = 0; i < receivePlayer.Logs.Count; i++)
                {
                    EventLog eventLog = receivePlayer.Logs[i];
                    if (eventLog.Type == 2)
                    {
                        logs.Add(eventLog);
                        if (lastEventLog != null)
                        {
                            if (lastEventLog.buffEventLogs == null)
                            {
                                lastEventLog.buffEventLogs = new List<EventLog>();
                            }

                            lastEventLog.buffEventLogs.Add(eventLog);
                        }
                    }
                    else
                    {
                        lastEventLog = eventLog;
                        lastEventLog.buffEventLogs = new List<EventLog>();
                    }
                }

                for (int i = 0; i < logs.Count; ++i)
                {
                    receivePlayer.Logs.Remove(logs[i]);
                }

                ExcuteMapEvent(gamePlayer, receivePlayer, onComplete);
            });
        }

        /// <summary>
        /// Handles the remaining event logs one per call. It pops the first entry and gives it,
        /// with onComplete and this module, to a handler. When the list is empty, the turn is
        /// finished through OnPlayerDiceComplete and onComplete.
        /// </summary>
        public void ExcuteMapEvent(GamePlayer gamePlayer, ReceivePlayer receivePlayer, Action onComplete)
        {
            if (receivePlayer.Logs.Count == 0)
            {
                OnPlayerDiceComplete(gamePlayer, receivePlayer);
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }

            // 取第一个
            EventLog eventLog = receivePlayer.Logs[0];
            receivePlayer.Logs.RemoveAt(0);
            if (eventLog.Type == 1)
            {
                // Matches by the record's Index field equal to Step - 1 rather than by list
                // position. A square with no matching record uses handler type 1.
                AdventureMap mapTemp = roomInfo.Maps.Find(x => x.Index == (gamePlayer.adventurePlayer.Step - 1));
                int mapType = mapTemp != null ? mapTemp.Type : 1;
                MapEventHandler handler = _eventManager.GetHandler(mapType);

                handler.AddEventLog(_view, gamePlayer, receivePlayer, eventLog, mapTemp);
                handler.Handle(gamePlayer, receivePlayer, eventLog, this, onComplete);
            }
            else if (eventLog.Type == 3)
            {
                // Type 3 entries always go to handler 1000 with no map record. Entries of any
                // other type are popped without calling a handler.
                MapEventHandler handler = _eventManager.GetHandler(1000);
                handler.AddEventLog(_view, gamePlayer, receivePlayer, eventLog, null);
                handler.Handle(gamePlayer, receivePlayer, eventLog, this, onComplete);
            }
        }

        //玩家移动
        public void OnPlayerMove(GamePlayer gamePlayer, int step, Action callback)
        {
            Action updatePosition = () =>
            {
                UpdateContentPosition(gamePlayer);
            };
            _view.AddUpdate(updatePosition);

            gamePlayer.DoWalk();

            Sequence seq = DOTween.Sequence();
            const float speed = 1.5f;
            int startStep = gamePlayer.adventurePlayer.Step;

            // Each hop's duration is its distance divided by speed, so a hop of 3 units takes 2
            // seconds.
            List<float> times = new List<float>();
            for (int i = 0; i < Mathf.Abs(step); i++)
            {
                PositionHolder posZ = positions[startStep + i * (int)Mathf.Sign(step)];
                PositionHolder posH = positions[startStep + (i + 1) * (int)Mathf.Sign(step)];
                float distance = (posH.transform.localPosition - posZ.transform.localPosition).magnitude;
                times.Add(distance / speed);
            }
            MonoAdapterManager<AudioPlusManager>.Instance.PlaySfx("audios/walk");
            for (int i = 0; i < Mathf.Abs(step); i++)
            {
                // nextPostion is declared inside the loop so each callback captures its own
                // target. z is forced to 0, matching the player layer.
                PositionHolder posH = positions[startStep + (i + 1) * (int)Mathf.Sign(step)];
                Vector3 nextPostion = new Vector3(posH.transform.localPosition.x, posH.transform.localPosition.y, 0);
                seq.AppendCallback(() =>
                {
                    UpdatePlayerDirection(gamePlayer, gamePlayer.node.localPosition, nextPostion);
                    gamePlayer.DoWalk();
                });
                seq.Append(gamePlayer.node.DOLocalMove(nextPostion, times[i]).SetEase(Ease.Linear));
            }
            // The final callback stops camera follow, returns the character to idle and calls
            // back. adventurePlayer.Step is left for the caller to update.
            seq.AppendCallback(() =>
            {
                UpdateContentPosition(gamePlayer);
                _view.RemoveUpdate(updatePosition);
                MonoAdapterManager<AudioPlusManager>.Instance.PlaySfx("audios/walk");
                gamePlayer.DoIdle();
                // After a backward move, the character turns toward the square one step forward of
                // where it stopped.
                if (step < 0)
                {
                    PositionHolder posFront = positions[startStep + step + 1];
                    UpdatePlayerDirection(gamePlayer, gamePlayer.node.localPosition, posFront.transform.localPosition);
                }
                if (callback != null)
                {
                    callback();
                }
            });
        }

        //玩家叠加移动
        public void OnPlayerRandomMove(GamePlayer gamePlayer, int step, Action callback)
        {
            Action updatePosition = () =>
            {
                UpdateContentPosition(gamePlayer);
            };
            _view.AddUpdate(updatePosition);

            Sequence seq = DOTween.Sequence();
            int tostep = gamePlayer.adventurePlayer.Step + step;
            PositionHolder posZ = positions[tostep];
            float distance = (posZ.transform.localPosition - gamePlayer.node.localPosition).magnitude;
            const float speed = 9f;
            float time = distance / speed;
            Vector3 nextPostion = new Vector3(posZ.transform.localPosition.x, posZ.transform.localPosition.y, 0);                
            gamePlayer.node.DOLocalMove(nextPostion, time).SetEase(Ease.Linear).OnComplete(() =>
            {
                UpdateContentPosition(gamePlayer);
                _view.RemoveUpdate(updatePosition);
                if (step < 0)
                {
                    // Step is read again when the tween completes, so this facing target assumes
                    // Step still holds the starting square.
                    PositionHolder posFront = positions[gamePlayer.adventurePlayer.Step + step + 1];
                    UpdatePlayerDirection(gamePlayer, gamePlayer.node.localPosition, posFront.transform.localPosition);
                }
                if (callback != null)
                {
                    callback();
                }
            });
        }

        //传送带移动
        public void OnPlayerConveyMove(GamePlayer gamePlayer, int step)
        {
            gamePlayer.canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
            {
                int tostep = gamePlayer.adventurePlayer.Step + step;
                PositionHolder posZ = positions[tostep];
                gamePlayer.node.localPosition = new Vector3(posZ.transform.localPosition.x, posZ.transform.localPosition.y, 0);
                gamePlayer.canvasGroup.DOFade(1, 0.2f);
                MoveContentPosition(gamePlayer.node.position);
            });
        }

        public void UpdateContentPosition(GamePlayer gamePlayer)
        {
            SetContentPosition(gamePlayer.node.position);
        }

        /// <summary>
        /// Only the horizontal difference counts. A target strictly to the right sets direction 1,
        /// and an equal x or one to the left sets direction 2.
        /// </summary>
        public void UpdatePlayerDirection(GamePlayer gamePlayer, Vector2 position, Vector2 lookPosition)
        {
            if ((lookPosition - position).x > 0)
            {
                gamePlayer.SetDirection(1);
            }
            else
            {
                gamePlayer.SetDirection(2);
            }
        }

        /// <summary>
        /// Ends a turn. It releases ring effects for buffs the server no longer reports, replaces
        /// the slot's record with the server's copy and refreshes HP, buffs and step label. It then
        /// chooses the next mover. If one exists, it recentres on them, posts the next-turn
        /// request, starts their countdown and, on their client, offers ore and dice actions. It
        /// also shows defeat for this player and for a local player killed this round.
        /// </summary>
        public void OnPlayerDiceComplete(GamePlayer gamePlayer, ReceivePlayer receivePlayer)
        {
            Player player = CacheManager.GetData<Player>();
            for (int i = 0; i < gamePlayer.adventurePlayer.Buff.Count; i++)
            {
                PlayerBuff buff = gamePlayer.adventurePlayer.Buff[i];
                // Buffs are matched by Enum only, so a buff still present under the same Enum
                // keeps its ring.
                PlayerBuff buff1 = receivePlayer.Player.Buff.Find(x => x.Buff.Enum == buff.Buff.Enum);
                if (buff1 == null)
                {
                    //减buff
                    string typeBuff = GetBuffEffectType(buff);
                    if (!string.IsNullOrEmpty(typeBuff))
                    {
                        if (gamePlayer.buffEffects.ContainsKey(typeBuff))
                        {
                            MapEffect mapEff = gamePlayer.buffEffects[typeBuff];
                            gamePlayer.buffEffects.Remove(typeBuff);
                            effManager.ReleaseEffect(mapEff);
                        }
                    }
                }
            }
            // The cancel-auto button appears on the switch from manual to auto for the local
            // player. The comparison uses the old record, before it is replaced below.
            if (gamePlayer.adventurePlayer.Auto == 0 && receivePlayer.Player.Auto == 1 && player.PlayerID == gamePlayer.adventurePlayer.PlayerID)
            {
                _view.SetCancelAutoActive(true);
            }

            gamePlayer.nodeAuto.gameObject.SetActive(receivePlayer.Player.Auto == 1);

            // Differences between the animated state and the server's copy are only logged. The
            // server copy replaces the record a few lines below either way.
            if (gamePlayer.adventurePlayer.Step != receivePlayer.Player.Step)
            {
                Debug.Log("step not equal");
            }

            if (gamePlayer.adventurePlayer.HP != receivePlayer.Player.HP)
            {
                Debug.Log("hp not equal");
            }

            gamePlayer.adventurePlayer = receivePlayer.Player;

            gamePlayer.UpdateHp();

            gamePlayer.SetBuffIcons(gamePlayer.adventurePlayer.Buff);

            gamePlayer.labelStep.text = gamePlayer.adventurePlayer.Step.ToString();

            GamePlayer gamePlayer2 = null;
            int index = 0;
            int allHp = 0;
            int num = 0;
            bool isStart = false;
            int firstIndex = 0;
            // firstIndex becomes this player's slot only if this slot or an earlier one has
            // reached the end (Step at or above Maps.Count). Otherwise it stays 0 and the whole
            // list is scanned.
            for (int i = 0; i < gamePlayers.Count; i++) {
                GamePlayer gamePlayer1 = gamePlayers[i];
                if (gamePlayer1.adventurePlayer.Step >= roomInfo.Maps.Count) {
                    isStart = true;
                }

                if (isStart && gamePlayer1 == gamePlayer) {
                    firstIndex = i;
                }
            }

            // From firstIndex onward, the scan counts living players in num and keeps the slot of
            // the last living player seen in allHp. The next mover is the living, unfinished
            // player other than the mover with the lowest Sort, and its slot is stored in index.
            for (int i = firstIndex; i < gamePlayers.Count; i++)
            {
                GamePlayer gamePlayer1 = gamePlayers[i];
                if (gamePlayer1.adventurePlayer == null)
                {
                    continue;
                }
                if (gamePlayer1.adventurePlayer.HP > 0)
                {
                    allHp = i;
                    num++;
                }

                if (gamePlayer1.adventurePlayer.Step >= roomInfo.Maps.Count)
                {
                    continue;
                }

                if (gamePlayer1 == gamePlayer)
                {
                    continue;
                }
                if (gamePlayer1 == gamePlayer2)
                {
                    continue;
                }

                if (gamePlayer1.adventurePlayer.HP <= 0)
                {
                    continue;
                }

                if (gamePlayer2 == null)
                {
                    gamePlayer2 = gamePlayer1;
                    index = i;
                }
                else
                {
                    if (gamePlayer2.adventurePlayer.Sort > gamePlayer1.adventurePlayer.Sort)
                    {
                        gamePlayer2 = gamePlayer1;
                        index = i;
                    }
                }
            }

            // A next turn starts only when more than one player is alive and a candidate was
            // found. Example: HP 5, 0 and 3 with slot 0 just moved gives num 2, allHp 2 and slot 2
            // as the next mover. When no next turn starts, nothing below runs, including the
            // defeat handling.
            if (num > 1 && gamePlayer2 != null && index <= allHp)
            {
                //下个玩家摄像机聚焦
                MoveContentPosition(gamePlayer2.node.position, null, 0.3f);

                NotifyServerDiceOver();

                // The countdown starts from the local clock on every client, matching what Init
                // does at load.
                long startTicks = DateTime.Now.Ticks;
                long endTicks = startTicks + _diceCountTime * TimeSpan.TicksPerSecond;
                gamePlayer2.StartCount(startTicks, endTicks);

                if (player.PlayerID == gamePlayer2.adventurePlayer.PlayerID)
                {
                    _view.SetBtnDiceActive(true);
                    _view.StartCount(startTicks, endTicks);
                    bool isHaveBuff = false;
                    for (int i = 0; gamePlayer2.adventurePlayer.Buff != null && i < gamePlayer2.adventurePlayer.Buff.Count; ++i)
                    {
                        PlayerBuff buff = gamePlayer2.adventurePlayer.Buff[i];
                        if (buff.Buff.Enum == 1)
                        {
                            isHaveBuff = true;
                            break;
                        }
                    }
                    if (gamePlayer2.adventurePlayer.Auto == 0) {
                        if (isHaveBuff)
                        {
                        }

                        PlayerInfo info = PlayerInfo.Instance;

                        // When auto-mining has fired, the auto-roll is put off for one second
                        // through PostDelay instead of following at once.
                        bool hadClickOre = false;
                        AdventureMap map = null;
                        int mapIndex = gamePlayer2.adventurePlayer.Step - 1;
                        if (mapIndex >= 0 && mapIndex < roomInfo.Maps.Count) {
                            map = roomInfo.Maps[mapIndex];
                        }
                        if (map != null && map.TempType == 2)
                        {
                            // Same price rule as in Init: unit Coin times TempCount, with
                            // automatic mining only when coins are strictly greater.
                            GoodsConfig config = CacheManager.GetData<GoodsConfig>();
                            GoodsItem item = config.data.Find(x => x.ItemID == map.TempEnum);
                            int price = item.Coin * map.TempCount;
                            if (info.AutoOre.Value)
                            {
                                if (player.Coin > price)
                                {
                                    hadClickOre = true;
                                    OnGetOreClick();
                                }
                            }
                            else
                            {
                                _oreView.SetOre(map.TempEnum, map.TempCount);
                                _oreView.SetLabel(string.Format("需消耗{0}阳光币雇佣劳工开采", price));
                                _oreView.Show();
                            }
                        }
                        if (info.AutoDice.Value)
                        {
                            if (hadClickOre)
                            {
                                PostDelay(() =>
                                {
                                    OnDiceClick();
                                }, 1.0f);
                            }
                            else
                            {
                                OnDiceClick();
                            }
                        }
                    }
                    else {
                    }

                }

                // The mover is marked dead and the log is written. If the dead player is the local
                // one, the close button replaces cancel-auto, the square info closes and the lose
                // view opens as a non-final loss.
                if (gamePlayer.adventurePlayer.HP <= 0)
                {
                    gamePlayer.SetDeadActive(true);
                    GameLog log = new GameLog();
                    log.pieces.Add(new GameLogPiece()
                    {
                        log =  gamePlayer.adventurePlayer.NickName,
                        color = IslandGameConst.LogYellowColor,
                    });
                    log.pieces.Add(new GameLogPiece()
                    {
                        log = ":失败",
                        color = "white",
                    });
                    _view.AddLog(log);

                    if (player.PlayerID == gamePlayer.adventurePlayer.PlayerID)
                    {
                        _view.SetBtnCloseActive(true);
                        _view.SetCancelAutoActive(false);
                        _view.HidePositionInfo();

                        MonoAdapterManager<AudioPlusManager>.Instance.PlaySfx("audios/auto_sb");
                        _loseView.SetFinalEnd(false);
                        _loseView.Show();
                    }
                }

                // A local player killed during someone else's turn (IsKilledNowRound) sees the
                // lose view here. The flag is cleared so a later turn does not show it again.
                for (int i = 0; i < gamePlayers.Count; i++) {
                    GamePlayer gp1 = gamePlayers[i];
                    if (gp1 == gamePlayer) {
                        continue;
                    }
                    if (player.PlayerID == gp1.adventurePlayer.PlayerID && gp1.adventurePlayer.IsKilledNowRound) {
                        gp1.adventurePlayer.IsKilledNowRound = false;
                        _view.SetBtnCloseActive(true);
                        _view.SetCancelAutoActive(false);

                        MonoAdapterManager<AudioPlusManager>.Instance.PlaySfx("audios/auto_sb");
                        _loseView.SetFinalEnd(false);
                        _loseView.Show();
                    }
                }
            }
            else
            {
            }
        }

        /// <summary>
        /// Applies a queued CancelAuto push. It clears Auto on that slot, hides its badge and, for
        /// the local player, the cancel button, then completes at once.
        /// </summary>
        private void OnPlayerCancelAuto(CancelAutoData cancelAutoData, Action onComplete)
        {
            Player player = CacheManager.GetData<Player>();
            GamePlayer gamePlayer = gamePlayers.Find(x => x.adventurePlayer.PlayerID == cancelAutoData.AdventurePlayer.PlayerID);
            gamePlayer.adventurePlayer.Auto = 0;
            if (player.PlayerID == gamePlayer.adventurePlayer.PlayerID)
            {
                _view.SetCancelAutoActive(false);
            }

            gamePlayer.nodeAuto.gameObject.SetActive(false);

            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Parses the Mining push and finds the miner by the event log's PlayerID. It hides the
        /// local ore prompt if the miner is the local player, and recentres the camera before the
        /// ore animation.
        /// </summary>
        private void OnPlayerMing(string respData, Action onComplete)
        {
            MiningData miningData = JsonMapper.ToObject<MiningData>(respData);
            EventLog eventLog = miningData.EventLog;
            GamePlayer gamePlayer = gamePlayers.Find(x => x.adventurePlayer.PlayerID == eventLog.PlayerID);

            Player player = CacheManager.GetData<Player>();

            if (player.PlayerID == gamePlayer.adventurePlayer.PlayerID)
            {
                _oreView.Hide();
            }
            MoveContentPosition(gamePlayer.node.position, () =>
            {
                OnPlayerMiningMoveComplete(gamePlayer, onComplete);
            });
        }

        /// <summary>
        /// Acts only if the miner's square still holds ore (TempType 2). It picks a display name,
        /// animates the marker into the player's HUD node, logs the find and sets TempType to 0, so
        /// later prompts and auto-mining no longer treat the square as ore. onComplete is called
        /// without waiting for the ore animation.
        /// </summary>
        private void OnPlayerMiningMoveComplete(GamePlayer gamePlayer, Action onComplete)
        {
            int mapIndex = gamePlayer.adventurePlayer.Step - 1;
            AdventureMap map = null;
            if (mapIndex >= 0 && mapIndex < roomInfo.Maps.Count) {
                map = roomInfo.Maps[mapIndex];
            }
            if (map != null && map.TempType == 2)
            {
                string name = string.Empty;
                // Uses the same TempEnum split as InitMapEffect: 4, 5 and every other value.
                if (map.TempEnum == 4)
                {
                    name = "铜矿石";
                }
                else if (map.TempEnum == 5)
                {
                    name = "银矿石";
                }
                else
                {
                    name = "金矿石";
                }

                // mapPositionOres is indexed by step while Maps uses Step - 1, matching how
                // InitMapEffect filled the slot.
                MapOre mapOre = mapPositionOres[gamePlayer.adventurePlayer.Step];
                if (mapOre != null)
                {
                    mapPositionOres[gamePlayer.adventurePlayer.Step] = null;
                    Vector3 worldpos = mapOre.node.position;
                    // The world position is converted into the HUD node's local space before
                    // reparenting, so the ore starts where it was drawn on the map.
                    Vector3 lpos = gamePlayer.nodeView.InverseTransformPoint(worldpos);
                    mapOre.node.SetParent(gamePlayer.nodeView);
                    Vector3 localscale = mapOre.node.localScale;
                    mapOre.node.localPosition = lpos;
                    Sequence seq = DOTween.Sequence();
                    // The marker grows to three times its scale and back over 0.8 seconds in
                    // total, slides to local (-72, 0) over 0.8 seconds, and is then hidden and
                    // returned to the pool.
                    seq.Append(mapOre.node.DOScale(localscale * 3.0f, 0.4f));
                    seq.Append(mapOre.node.DOScale(localscale, 0.4f));
                    seq.Append(mapOre.node.DOLocalMove(new Vector2(-72.0f, 0.0f), 0.8f));
                    seq.AppendCallback(() =>
                    {
                        mapOre.node.gameObject.SetActive(false);
                        oreManager.ReleaseOre(mapOre);
                    });
                }
                else
                {
                    Debug.Log("no mapOre found");
                }

                GameLog log = new GameLog();
                log.pieces.Add(new GameLogPiece()
                {
                    log = gamePlayer.adventurePlayer.NickName,
                    color = IslandGameConst.LogYellowColor,
                });
                string log2 = string.Format(":成功挖到{0}个{1}", map.TempCount, name);
                log.pieces.Add(new GameLogPiece()
                {
                    log = log2,
                    color = IslandGameConst.LogGreenColor,
                });

                _view.AddLog(log);

                map.TempType = 0;
            }

            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Only ExitRoomData.Type 2 stops the socket and posts the exit dialog. Any other type, or
        /// a null parse, only completes the item.
        /// </summary>
        private void OnRoomRelease(string respData, Action onComplete)
        {
            ExitRoomData exitRoomData = JsonMapper.ToObject<ExitRoomData>(respData);
            if (exitRoomData != null && exitRoomData.Type == 2)
            {
                //房间被解散
                FarmNet.Stop();
                Bundle bundle = new Bundle();
                bundle.StringValue = "房间已被强制解散，请退出。";
                bundle.stringDict["ok"] = "确定";
                bundle.callbackDict["ok"] = () =>
                {
                    CloseModule("IslandGame");
                    OpenModule("Island");
                };
                EventManager.Post("Dialog", bundle);
            }

            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Shows the result. The winner is chosen among living players by furthest Step; a tie on
        /// Step goes to higher HP, and any remaining tie keeps the earlier slot. Example: A at step
        /// 20 with 3 HP, B at step 20 with 5 HP and C dead gives B. Every other slot is marked
        /// dead.
        /// </summary>
        private void OnGameOver(string respData, Action onComplete)
        {
            _view.HidePositionInfo();
            _view.SetCancelAutoActive(false);
            _loseView.Hide();

            AdventurePlayer top = null;
            for (int i = 0; i < gamePlayers.Count; i++)
            {
                AdventurePlayer rp = gamePlayers[i].adventurePlayer;
                if (rp.HP <= 0)
                {
                    continue;
                }
                if (top == null)
                {
                    top = rp;
                }
                else if (rp.Step > top.Step)
                {
                    top = rp;
                }
                else if (rp.Step == top.Step && rp.HP > top.HP)
                {
                    top = rp;
                }
            }

            for (int i = 0; i < gamePlayers.Count; i++)
            {
                AdventurePlayer rp = gamePlayers[i].adventurePlayer;
                if (rp == top)
                {
                    continue;
                }
                gamePlayers[i].SetDeadActive(true);
            }

            GameLog log = new GameLog();
            log.pieces.Add(new GameLogPiece()
            {
                log = "游戏结束,",
                color = "white",
            });
            log.pieces.Add(new GameLogPiece()
            {
                log = top.NickName,
                color = IslandGameConst.LogYellowColor,
            });
            log.pieces.Add(new GameLogPiece()
            {
                log = "获得胜利",
                color = "white",
            });

            _view.AddLog(log);

            //获取获胜方的头像路径
            string path = "Textures/IconPlayer/" + top.ModelID;
            //根据环境参数资源回收百分比计算获胜者获得的阳光币
            GameParamConfig config = CacheManager.GetData<GameParamConfig>();
            GameParamItem item = config.data.Find(x => x.ParamName == "AdventureSunRecyle");
            // Parsed with the invariant culture, so the value is read with a period as the decimal
            // separator whatever the device locale.
            float percent = float.Parse(item.ParamValue, CultureInfo.InvariantCulture);
            // Coin reward is floor(StartCoin * 3 * (1 - percent)), so StartCoin 100 with a percent
            // of 0.25 gives 225. Exp is BaseCoin * 3 * 1.5, truncated toward zero, so BaseCoin 7
            // gives 31.
            int coin = Mathf.FloorToInt(top.StartCoin * 3 * (1 - percent));
            int exp = (int)(roomInfo.BaseCoin * 3 * 1.5f);

            Player player = CacheManager.GetData<Player>();
            if (top.PlayerID == player.PlayerID)
            {
                MonoAdapterManager<AudioPlusManager>.Instance.PlaySfx("audios/auto_sl");
            }
            else
            {
                MonoAdapterManager<AudioPlusManager>.Instance.PlaySfx("audios/auto_sb");
            }

            _winView.SetCoin(coin);
            _winView.SetExp(exp);
            _winView.SetWinner(path);
            _winView.Show();

            if (onComplete != null)
            {
                onComplete();
            }

            // The socket is stopped only after the win view is shown and onComplete has run.
            FarmNet.Stop();
        }

        public void AddLog(GameLog log)
        {
            _view.AddLog(log);
        }

        /// <summary>
        /// Maps a buff to its ring effect type: Enum 3 gives Dice, 100 gives Muteki and 1 gives
        /// Stop. Enum 2 splits on Value, so 2 gives HurtAdd and 1 gives HurtDel. Any other enum
        /// returns null, which the callers treat as no ring.
        /// </summary>
        public string GetBuffEffectType(PlayerBuff buff)
        {
            if (buff.Buff.Enum == 3)
            {
                return "Dice";
            }
            else if (buff.Buff.Enum == 100)
            {
                return "Muteki";
            }
            else if (buff.Buff.Enum == 2)
            {
                if (buff.Buff.Value > 1)
                {
                    return "HurtAdd";
                }
                else
                {
                    return "HurtDel";
                }
            }
            else if (buff.Buff.Enum == 1)
            {
                return "Stop";
            }

            return null;
        }

        /// <summary>
        /// Highest sibling index among the three player nodes. OnPlayerDiceAction moves the mover
        /// to this index so it comes after the other players.
        /// </summary>
        public int GetPlayerMaxSiblingIndex()
        {
            int max = 0;
            for (int i = 0; i < gamePlayers.Count; i++)
            {
                max = Mathf.Max(gamePlayers[i].node.GetSiblingIndex(), max);
            }
            return max;
        }

        /// <summary>
        /// Lowest sibling index among the player nodes, starting from 10000, which is returned if
        /// the list is empty.
        /// </summary>
        public int GetPlayerMinSiblingIndex()
        {
            int min = 10000;
            for (int i = 0; i < gamePlayers.Count; i++)
            {
                min = Math.Min(gamePlayers[i].node.GetSiblingIndex(), min);
            }

            return min;
        }

        /// <summary>
        /// The push is parsed only when its queued item runs. item.OnComplete is captured by the
        /// lambda and passed on as the turn's completion callback.
        /// </summary>
        private void OnReceivePlayer(string respData)
        {
            ProtocolExecuter.ProtocolItem item = new ProtocolExecuter.ProtocolItem();
            item.invoke = () =>
            {
                ReceivePlayerData receivePlayerData = JsonMapper.ToObject<ReceivePlayerData>(respData);
                OnPlayerDiceAction(receivePlayerData.ReceivePlayer, item.OnComplete);
            };
            ProtocolExecuter.AddProtocol(item);
        }

        /// <summary>
        /// Closes the lose view and shows the look control, so a defeated player can keep watching
        /// the board.
        /// </summary>
        public void OnLookClick()
        {
            _loseView.Hide();
            _view.SetLookActive(true);
        }

        private void OnCancelAuto(string respData)
        {
            ProtocolExecuter.ProtocolItem item = new ProtocolExecuter.ProtocolItem();
            item.invoke = () =>
            {
                CancelAutoData cancelAutoData = JsonMapper.ToObject<CancelAutoData>(respData);
                OnPlayerCancelAuto(cancelAutoData, item.OnComplete);
            };
            ProtocolExecuter.AddProtocol(item);
        }

        /// <summary>
        /// Status is set to 2 as soon as the push arrives, before the queued game-over item runs,
        /// so the dice, mining, next-turn and cancel requests stop at once while earlier items
        /// still play.
        /// </summary>
        private void OnSettlement(string respData)
        {
            roomInfo.Status = 2;
            ProtocolExecuter.ProtocolItem item = new ProtocolExecuter.ProtocolItem();
            item.invoke = () =>
            {
                OnGameOver(respData, item.OnComplete);
            };
            ProtocolExecuter.AddProtocol(item);
        }

        private void OnLeaveGame(string respData)
        {
            // 配合服务端不回复通信，留空
        }

        /// <summary>
        /// Rebuilds the board from a server snapshot, at most once per connection. Both branches
        /// replace roomInfo the same way, and the first also records that the OnOpen-started
        /// reconnect has been served. ResetView, Init and InitMapEffect then run in the same order
        /// as in OnOpen, reusing the ground built there.
        /// </summary>
        private void OnConnectionPlayer(string respData)
        {
            // 属于重连后刷新界面的回复
            if (!_isFirstReceivePlayerWhenConnect) {
                return;
            }
            _isFirstReceivePlayerWhenConnect = false;

            if (_isStartReconnect)
            {
                _isStartConnectPlayerReceived = true;
                _isStartReconnect = false;

                ConnectionPlayerData data = JsonMapper.ToObject<ConnectionPlayerData>(respData);
                roomInfo = data.AdventureRoom;
            }
            else
            {
                ConnectionPlayerData data = JsonMapper.ToObject<ConnectionPlayerData>(respData);
                roomInfo = data.AdventureRoom;
            }

            ResetView();
            Init();
            InitMapEffect();
        }

        private void OnMining(string respData)
        {
            ProtocolExecuter.ProtocolItem item = new ProtocolExecuter.ProtocolItem();
            item.invoke = () =>
            {
                OnPlayerMing(respData, item.OnComplete);
            };
            ProtocolExecuter.AddProtocol(item);
        }

        // 房间被解散
        private void OnExitRoom(string respData)
        {
            // Status 2 is set on arrival, just as in OnSettlement, so requests stop before the
            // queued release item runs.
            roomInfo.Status = 2;
            ProtocolExecuter.ProtocolItem item = new ProtocolExecuter.ProtocolItem();
            item.invoke = () =>
            {
                OnRoomRelease(respData, item.OnComplete);
            };
            ProtocolExecuter.AddProtocol(item); 

        }

        public void OnSettingClick()
        {
            Bundle intent = new Bundle();
            // Opens the Setting module with StringValue "game" in its bundle.
            intent.StringValue = "game";
            OpenModule("Setting", intent);
        }

        /// <summary>
        /// Checks several things before posting the mining request. The game must not be over, the
        /// local player's square must still hold ore, and coins must cover TempCount times the
        /// item's Coin; here an equal amount is enough. On success, the coins are deducted locally,
        /// change.coin is posted and the drops are added. The ore marker is left for
        /// OnPlayerMiningMoveComplete.
        /// </summary>
        public void OnGetOreClick()
        {
            if (roomInfo.Status == 2) {
                return;
            }

            Player player = CacheManager.GetData<Player>();
            GamePlayer gamePlayer = gamePlayers.Find(x => x.adventurePlayer.PlayerID == player.PlayerID);
            // Reads the local player's square as Maps[Step - 1], the same mapping used by the ore
            // prompt that leads here.
            AdventureMap map = roomInfo.Maps[gamePlayer.adventurePlayer.Step - 1];
            if (map.TempType != 2)
            {
                _oreView.Hide();
                return;
            }

            GoodsConfig config = CacheManager.GetData<GoodsConfig>();
            GoodsItem item = config.data.Find(x => x.ItemID == map.TempEnum);
            int coin = item.Coin * map.TempCount;
            if (player.Coin < coin)
            {
                Bundle bundleToast = new Bundle();
                bundleToast.StringValue = "金币不足，无法挖矿";
                EventManager.Post("Toast", bundleToast);
                _oreView.Hide();
                return;
            }

            AdventureRunStepReq req = new AdventureRunStepReq();
            FarmHttp.PostData<AdventureMiningResp>(FarmUrl.AdventureMining, req, (err, adventureMiningResp) =>
            {
                if (err != null)
                {
                    return;
                }
                if (adventureMiningResp.ErrorCode == ErrorCode.Success)
                {
                    _oreView.Hide();
                    player.Coin = player.Coin - coin;
                    Bundle bundle = new Bundle();
                    EventManager.Post("change.coin", bundle);
                    _view.SetCoin(player.Coin);

                    for (int i = 0; i < adventureMiningResp.Drops.Count; ++i) {
                        Item t = adventureMiningResp.Drops[i];
                        PlayerInfo.AddItem(t);                        
                    }

                }
                else if (adventureMiningResp.ErrorCode == 407)
                {
                    Debug.Log(adventureMiningResp.Error);
                }
                else
                {
                    FarmHttp.ShowError(adventureMiningResp);
                }
            });
        }

        /// <summary>
        /// Only posts the roll request. On success, the dice button and countdown are turned off.
        /// Error 405 is only logged, and other failures go to ShowError. Movement is animated
        /// separately in OnPlayerDiceAction.
        /// </summary>
        public void OnDiceClick()
        {
            if (roomInfo.Status == 2) {
                return;
            }

            AdventureRunStepReq req = new AdventureRunStepReq();
            FarmHttp.PostData<AdventureRunStepResp>(FarmUrl.AdventureRunStep, req, (err, adventureRunStepResp) =>
            {
                if (err != null)
                {
                    return;
                }
                if (adventureRunStepResp.ErrorCode == ErrorCode.Success)
                {
                    _view.SetBtnDiceActive(false);
                    _view.StopCount();
                }
                else if (adventureRunStepResp.ErrorCode == 405)
                {
                    Debug.Log(adventureRunStepResp.Error);
                }
                else
                {
                    FarmHttp.ShowError(adventureRunStepResp);
                }
            });
        }

        /// <summary>
        /// Posted from OnPlayerDiceComplete by each client that reaches its next-turn branch. The
        /// view and false are passed as extra PostData arguments, and failures are only logged.
        /// </summary>
        public void NotifyServerDiceOver()
        {
            if (roomInfo.Status == 2) {
                return;
            }

            AdventureNextStepReq req = new AdventureNextStepReq();
            FarmHttp.PostData<AdventureNextStepResp>(FarmUrl.AdventureNextStep, req, (err, adventureNextStepResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (adventureNextStepResp.ErrorCode == ErrorCode.Success)
                {
                }
                else
                {
                    Debug.Log(adventureNextStepResp.Error);
                }
            }, _view, false);
        }

        /// <summary>
        /// On success, the local slot's Auto flag, badge and cancel button are cleared right away.
        /// </summary>
        public void OnCancelAutoClick()
        {
            if (roomInfo.Status == 2) {
                return;
            }

            AdventureCancelAutoReq req = new AdventureCancelAutoReq();
            FarmHttp.PostData<AdventureCancelAutoResp>(FarmUrl.AdventureCancelAuto, req, (err, adventureCancelAutoResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (adventureCancelAutoResp.ErrorCode == ErrorCode.Success)
                {
                    _view.SetCancelAutoActive(false);
                    Player player = CacheManager.GetData<Player>();
                    GamePlayer gamePlayer = gamePlayers.Find(x => x.adventurePlayer.PlayerID == player.PlayerID);
                    gamePlayer.adventurePlayer.Auto = 0;
                    gamePlayer.nodeAuto.gameObject.SetActive(false);
                }
                else
                {
                    FarmHttp.ShowError(adventureCancelAutoResp);
                }
            });
        }

        /// <summary>
        /// After the game has ended (Status 2), leaving is handled locally. Otherwise the server
        /// must accept AdventureLeaveGame before the socket is stopped and the module switches. A
        /// failure shows the error and keeps the player in the room.
        /// </summary>
        public void OnCloseClick()
        {
            if (roomInfo.Status == 2) {
                FarmNet.Stop();
                OnQuitRoomSuccess();
                return;
            }

            AdventureLeaveGameReq req = new AdventureLeaveGameReq();
            FarmHttp.PostData<AdventureLeaveGameResp>(FarmUrl.AdventureLeaveGame, req, (err, adventureLeaveGameResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (adventureLeaveGameResp.ErrorCode == ErrorCode.Success)
                {
                    FarmNet.Stop();
                    OnQuitRoomSuccess();
                }
                else
                {
                    FarmHttp.ShowError(adventureLeaveGameResp);
                }
            });
        }

        /// <summary>
        /// Switches back to the Island module without sending a request or stopping the socket.
        /// </summary>
        public void OnOverCloseClick()
        {
            CloseModule("IslandGame");
            OpenModule("Island");
        }
    }
}
