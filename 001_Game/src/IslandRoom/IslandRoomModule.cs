/*
 * Runs the waiting room of a three-seat adventure. On open it shows the view and takes the room
 * snapshot passed in the bundle. It then subscribes to socket pushes, connects or reuses the live
 * connection, and refreshes the room over HTTP. Socket pushes and HTTP replies both replace
 * _roomInfo and redraw the seats through InitRoomInfo. Setting _roomInfo to null marks the room as
 * left, so later pushes do nothing. Every exit path closes this module and opens either
 * "IslandGame" with the room or "Island". OnLoad must run before OnOpen, because OnOpen uses
 * _view.
 */
using System;
using System.Globalization;
using Framework.Core;
using UnityEngine;

namespace Game.IslandRoom
{
    public class IslandRoomModule : Module, IIslandRoomPresenter
    {
        private IslandRoomView _view;

        /// <summary>
        /// Latest room snapshot, replaced whole by each push or HTTP reply. It is null once this
        /// player has left or the room has ended, which the push handlers and the leave paths check
        /// before acting.
        /// </summary>
        private Common.FarmData.AdventureRoom _roomInfo;

        public IslandRoomModule()
        { }

        public override void OnLoad(Bundle bundle)
        {
            // Loaded once per module load; OnUnload unloads the same entity name, so the two names
            // must stay equal.
            RectTransform viewEntity = Manager<ViewManager>.Instance.LoadViewEntity("IslandRoomView");

            _view = new IslandRoomView(viewEntity);
            // Lets button clicks in the view call back into this module.
            _view.SetPresenter(this);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("IslandRoomView");
        }

        public override void OnOpen(Bundle bundle)
        {
            _view.ShowAsNoMask();

            // InitRoomInfo reads this value at once, so the caller must pass an AdventureRoom in
            // ObjectValue; the "as" cast yields null for any other type.
            _roomInfo = bundle.ObjectValue as Common.FarmData.AdventureRoom;

            InitRoomInfo(_roomInfo);

            // Only "join" sends the ready request right away; "reconnect" and any other value open
            // the room without it.
            if (bundle.StringValue == "join")
            {
                OnReady();
            }
            else if (bundle.StringValue == "reconnect")
            {
            }

            // Each subscription is undone in OnClose with the same handler. Each handler moves its
            // work into RunOnMain before it touches the view or _roomInfo.
            Common.FarmNet.Subscribe("StartGame", OnGameStart);
            Common.FarmNet.Subscribe("SetModel", OnSetModel);
            Common.FarmNet.Subscribe("ExitRoom", OnExitRoom);
            Common.FarmNet.Subscribe("ConnectionPlayer", OnJoinRoom);

            // These are assignments, not additions, so they replace any callbacks set earlier, and
            // OnClose does not reset them.
            Common.FarmNet.OnNetConnect = OnNetConnect;
            Common.FarmNet.OnNetClose = OnNetClose;

            // A connection that is already open will not raise OnNetConnect again, so the else
            // branch calls it directly to register the connection id.
            if (!Common.FarmNet.IsConnected)
            {
                Common.FarmNet.Connect(Common.GameConfig.ServerUrl + Common.GameConfig.SocketServerUrl);
            }
            else
            {
                OnNetConnect();
            }

            // Runs whatever the socket state is; a successful reply overwrites the snapshot taken
            // from the bundle.
            UpdateRoomInfo();
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();

            Common.FarmNet.UnSubscribe("StartGame", OnGameStart);
            Common.FarmNet.UnSubscribe("SetModel", OnSetModel);
            Common.FarmNet.UnSubscribe("ExitRoom", OnExitRoom);
            Common.FarmNet.UnSubscribe("ConnectionPlayer", OnJoinRoom);
        }

        private void OnNetConnect()
        {
            OnNetConnectSuccess();
        }

        private void OnNetClose()
        {
        }

        /// <summary>
        /// Reports the socket ConnectionId to the server. A network error returns silently. Any
        /// error code stops the socket and posts a dialog whose ok callback closes this room and
        /// opens "Island".
        /// </summary>
        private void OnNetConnectSuccess()
        {
            Common.FarmData.AdventureConnectionPlayerReq req = new Common.FarmData.AdventureConnectionPlayerReq
            {
                ConnectionID = Common.FarmNet.ConnectionId,
            };
            Common.FarmHttp.PostData<Common.FarmData.AdventureConnectionPlayerResp>(Common.FarmUrl.AdventureConnectionPlayer, req, (err, resp) => {

                if (err != null)
                {
                    return;
                }

                if (resp.ErrorCode == Common.ErrorCode.Success)
                {

                }
                else
                {
                    Common.FarmNet.Stop();

                    Bundle bundle = new Bundle();
                    bundle.StringValue = "房间已经结束或被解散,退出房间？";
                    bundle.stringDict["ok"] = "确定";
                    bundle.callbackDict["ok"] = () => { Module.CloseModule("IslandRoom"); Module.OpenModule("Island"); };
                    EventManager.Post("Dialog", bundle);

                }

            }, null);
        }
        #region 游戏开始
        /// <summary>
        /// Start push from the server. Status is set to 1 because OnJoinRoom and OnModelChoose
        /// treat 1 as a game already under way. The room is then passed to "IslandGame" with the
        /// "start" tag.
        /// </summary>
        private void OnGameStart(string respData)
        {
            FrameworkEngine.Instance.RunOnMain(() =>
            {
                Common.FarmNetData.StartGameData startGameData = LitJson.JsonMapper.ToObject<Common.FarmNetData.StartGameData>(respData);
                _roomInfo = startGameData.AdventureRoom;
                _roomInfo.Status = 1;

                Bundle openBundle = new Bundle();
                openBundle.StringValue = "start";
                openBundle.ObjectValue = _roomInfo;
                Module.CloseModule("IslandRoom");
                Module.OpenModule("IslandGame", openBundle);
            });
        }
        #endregion
        #region 更改模型

        /// <summary>
        /// Replaces the snapshot with the pushed room and redraws it. Once the room has been left,
        /// the push is ignored.
        /// </summary>
        private void OnSetModel(string respData)
        {
            FrameworkEngine.Instance.RunOnMain(() =>
            {
                if (_roomInfo == null)
                {
                    return;
                }

                Common.FarmNetData.ConnectionPlayerData data = LitJson.JsonMapper.ToObject<Common.FarmNetData.ConnectionPlayerData>(respData);
                _roomInfo = data.AdventureRoom;
                InitRoomInfo(data.AdventureRoom);
            });
        }
        #endregion
        #region 加入房间
        /// <summary>
        /// A status of 1 means the game has already begun, so the player goes straight to
        /// "IslandGame" instead of redrawing the room.
        /// </summary>
        private void OnJoinRoom(string respData)
        {
            FrameworkEngine.Instance.RunOnMain(() =>
            {
                if (_roomInfo == null)
                {
                    return;
                }

                Common.FarmNetData.ConnectionPlayerData data = LitJson.JsonMapper.ToObject<Common.FarmNetData.ConnectionPlayerData>(respData);
                _roomInfo = data.AdventureRoom;

                if (_roomInfo.Status == 1)
                {
                    Bundle openBundle = new Bundle();
                    openBundle.StringValue = "start";
                    openBundle.ObjectValue = _roomInfo;
                    Module.CloseModule("IslandRoom");
                    Module.OpenModule("IslandGame", openBundle);
                }
                else
                {
                    InitRoomInfo(data.AdventureRoom);
                }
            });
        }
        #endregion
        #region 退出房间
        /// <summary>
        /// Exit push. Types 1 and 2 both dissolve the room and differ only in their toast text. Any
        /// other type means one player left. A push about this player, or one that arrives when the
        /// room has no players, is ignored.
        /// </summary>
        private void OnExitRoom(string respData)
        {
            FrameworkEngine.Instance.RunOnMain(() =>
            {
                if (_roomInfo == null)
                {
                    return;
                }

                Common.FarmNetData.ExitRoomData data = LitJson.JsonMapper.ToObject<Common.FarmNetData.ExitRoomData>(respData);
                if (data.Type == 1)
                {
                    _roomInfo = null;
                    Common.FarmNet.Stop();

                    Bundle bundle = new Bundle();
                    bundle.StringValue = "房间超时解散";
                    EventManager.Post("Toast", bundle);
                    Module.CloseModule("IslandRoom");
                    Module.OpenModule("Island");
                    return;
                }
                else if (data.Type == 2)
                {
                    _roomInfo = null;
                    Common.FarmNet.Stop();

                    Bundle bundle = new Bundle();
                    bundle.StringValue = "房间已被强制解散";
                    EventManager.Post("Toast", bundle);
                    Module.CloseModule("IslandRoom");
                    Module.OpenModule("Island");
                    return;
                }

                // Nothing to match against when the seat list is empty or missing.
                if (_roomInfo.Players == null || _roomInfo.Players.Count == 0)
                {
                    return;
                }

                Common.FarmData.Player me = Common.CacheManager.GetData<Common.FarmData.Player>();
                if (me.PlayerID == data.PlayerID)
                {
                    return;
                }

                // The loop checks every seat and skips null entries. It stops early only when the
                // creator has left, because OnRoomRelease nulls _roomInfo.
                for (int i = 0; i < _roomInfo.Players.Count; i++)
                {
                    Common.FarmData.AdventurePlayer player = _roomInfo.Players[i];
                    if (player == null)
                    {
                        continue;
                    }

                    if (player.PlayerID == data.PlayerID)
                    {
                        if (player.PlayerID == _roomInfo.CreatePlayerID)
                        {
                            OnRoomRelease();
                            break;
                        }
                        else
                        {
                            // Clears only the leaver's seat. Only the creator's buttons switch
                            // back from start to wait, since the room is no longer full.
                            _view.SetPlayer(i, false, null);
                            if (me.PlayerID == _roomInfo.CreatePlayerID)
                            {
                                _view.SetStartActive(false);
                                _view.SetWaitActive(true);
                            }
                        }
                    }
                }
            });
        }
        #endregion
        /// <summary>
        /// Finds the seat by player id, updates the cached ModelID and redraws that seat. An id
        /// that is not in the room changes nothing. _roomInfo must not be null here.
        /// </summary>
        private void OnPlayerChangeModel(int playerID, int model)
        {
            for (int i = 0; i < _roomInfo.Players.Count; i++)
            {
                Common.FarmData.AdventurePlayer player = _roomInfo.Players[i];
                if (player.PlayerID == playerID)
                {
                    player.ModelID = model;
                    _view.SetPlayerModel(i, model);
                    return;
                }
            }
        }

        /// <summary>
        /// Leaves the room with a toast. It returns early when _roomInfo is already null, so a
        /// second call does nothing.
        /// </summary>
        public void OnRoomRelease()
        {
            if (_roomInfo == null)
            {
                return;
            }

            Bundle bundle = new Bundle();
            bundle.StringValue = "房间被解散";
            EventManager.Post("Toast", bundle);

            _roomInfo = null;
            Common.FarmNet.Stop();
            Module.CloseModule("IslandRoom");
            Module.OpenModule("Island");

        }

        /// <summary>
        /// Same exit as OnRoomRelease but without a toast. It is used after this player's own exit
        /// request succeeds.
        /// </summary>
        private void OnQuitRoomSuccess()
        {
            if (_roomInfo == null)
            {
                return;
            }

            _roomInfo = null;
            Common.FarmNet.Stop();
            Module.CloseModule("IslandRoom");
            Module.OpenModule("Island");
        }

        #region 服务器请求
        #region 准备
        /// <summary>
        /// A network error is ignored. A server error code is shown through ShowError.
        /// </summary>
        private void OnReady()
        {
            Common.FarmData.AdventureReadyPlayerReq req = new Common.FarmData.AdventureReadyPlayerReq
            {
            };
            Common.FarmHttp.PostData<Common.FarmData.AdventureReadyPlayerResp>(Common.FarmUrl.AdventureReadyPlayer, req, (err, resp) => {

                if (err != null)
                {
                    return;
                }

                if (resp.ErrorCode == Common.ErrorCode.Success)
                {
                }
                else
                {
                    Common.FarmHttp.ShowError(resp);
                }

            }, null);
        }
        #endregion
        #region 请求房间信息

        /// <summary>
        /// On success the reply's room becomes _roomInfo and is redrawn; errors are handled as in
        /// OnReady.
        /// </summary>
        public void UpdateRoomInfo()
        {
            Common.FarmData.AdventureRoomInfoReq req = new Common.FarmData.AdventureRoomInfoReq
            {
                RoomID = string.Empty,
            };
            Common.FarmHttp.PostData<Common.FarmData.AdventureRoomInfoResp>(Common.FarmUrl.AdventureRoomInfo, req, (err, resp) => {

                if (err != null)
                {
                    return;
                }

                if (resp.ErrorCode == Common.ErrorCode.Success)
                {
                    _roomInfo = resp.Room;
                    InitRoomInfo(_roomInfo);
                }
                else
                {
                    Common.FarmHttp.ShowError(resp);
                }

            }, null);
        }
        #endregion

        /// <summary>
        /// Redraws everything from the given room but does not store it, so callers assign
        /// _roomInfo themselves. Seats 0–2 follow the order of the Players list. The creator sees
        /// start only with three players and wait otherwise; other players see neither button.
        /// </summary>
        public void InitRoomInfo(Common.FarmData.AdventureRoom roomInfo)
        {
            _view.SetRoomId(roomInfo.RoomID);

            Common.FarmConfigData.GameParamConfig gameParamConfig = Common.CacheManager.GetData<Common.FarmConfigData.GameParamConfig>();
            // Find returns null when the cached config has no "AdventureSunRecyle" entry, so that
            // entry must exist before this runs.
            Common.FarmConfigData.GameParamItem gameParamItem = gameParamConfig.data.Find((x) => { return x.ParamName == "AdventureSunRecyle";});
            float sunRate = float.Parse(gameParamItem.ParamValue, CultureInfo.InvariantCulture);
            // Shared reward for the three seats, less the fraction from the "AdventureSunRecyle"
            // parameter, rounded down. With BaseCoin 100 and a rate of 0.2 this is FloorToInt(100
            // * 3 * 0.8) = 240. float.Parse uses the invariant culture, so a value written with a
            // decimal point does not depend on the device locale.
            int reward = Mathf.FloorToInt(roomInfo.BaseCoin * 3 * (1 - sunRate));
            _view.SetReward(reward);

            Common.FarmData.Player me = Common.CacheManager.GetData<Common.FarmData.Player>();
            if (me.PlayerID == roomInfo.CreatePlayerID)
            {
                // Three players means a full room; OnStartClick uses the same count.
                if (roomInfo.Players.Count == 3)
                {
                    _view.SetStartActive(true);
                    _view.SetWaitActive(false);
                }
                else
                {
                    _view.SetStartActive(false);
                    _view.SetWaitActive(true);
                }
            }
            else
            {
                _view.SetStartActive(false);
                _view.SetWaitActive(false);
            }

            // The three seats match the view's three PlayerItems; a list longer than three would
            // not be shown past index 2.
            for (int i = 0; i < 3; i++)
            {
                if (i < roomInfo.Players.Count)
                {
                    Common.FarmData.AdventurePlayer player = roomInfo.Players[i];
                    _view.SetPlayer(i, player.PlayerID == roomInfo.CreatePlayerID, player);
                }
                else
                {
                    _view.SetPlayer(i, false, null);
                }
            }
        }

        #region 离开房间
        /// <summary>
        /// The player leaves locally only after the server accepts the exit. On failure the player
        /// stays in the room.
        /// </summary>
        public void OnCloseClick()
        {
            Common.FarmData.AdventureExitRoomReq req = new Common.FarmData.AdventureExitRoomReq
            {
            };
            Common.FarmHttp.PostData<Common.FarmData.AdventureExitRoomResp>(Common.FarmUrl.AdventureExitRoom, req, (err, resp) => {

                if (err != null)
                {
                    return;
                }

                if (resp.ErrorCode == Common.ErrorCode.Success)
                {
                    OnQuitRoomSuccess();
                }
                else
                {
                    Common.FarmHttp.ShowError(resp);
                }

            }, null);
        }
        #endregion
        #region 开始游戏
        /// <summary>
        /// Does nothing unless the room is full. On success the room is marked started, the start
        /// button is hidden, BaseCoin is taken from the cached coin total, and "change.coin" is
        /// posted. Switching to the game waits for the StartGame push.
        /// </summary>
        public void OnStartClick()
        {
            if (_roomInfo.Players.Count != 3)
            {
                return;
            }
            Common.FarmData.AdventureStartGameReq req = new Common.FarmData.AdventureStartGameReq
            {
            };
            Common.FarmHttp.PostData<Common.FarmData.AdventureStartGameResp>(Common.FarmUrl.AdventureStartGame, req, (err, resp) => {

                if (err != null)
                {
                    return;
                }
                if (resp.ErrorCode == Common.ErrorCode.Success)
                {
                    _roomInfo.Status = 1;
                    _view.SetStartActive(false);

                    Common.FarmData.Player player = Common.CacheManager.GetData<Common.FarmData.Player>();
                    player.Coin -= _roomInfo.BaseCoin;

                    Bundle bundle = new Bundle();
                    EventManager.Post("change.coin", bundle);
                }
                else
                {
                    Common.FarmHttp.ShowError(resp);
                }

            }, null);
        }
        #endregion
        #region 左边
        /// <summary>
        /// Tries the four other models in descending order, wrapping within 0–4, and skips any
        /// model held by a player in the room. For ModelID 0 the candidates are 4, 3, 2 and 1. If
        /// all four are taken, no request is sent.
        /// </summary>
        public void OnLeftClick()
        {
            Common.FarmData.Player player = Common.CacheManager.GetData<Common.FarmData.Player>();
            Common.FarmData.AdventurePlayer adventurePlayer = _roomInfo.Players.Find((x) => { return x.PlayerID == player.PlayerID; });

            int model = 0;
            //如果别人占用，向前一个模型寻找
            for (int i = 0; i < 4; i++)
            {
                // The +5 keeps the left side of % from going negative: with ModelID 0 and i = 3 it
                // gives (0 - 3 - 1 + 5) % 5 = 1.
                model = (adventurePlayer.ModelID - i - 1 + 5) % 5;

                Common.FarmData.AdventurePlayer item = _roomInfo.Players.Find((x) => { return x.ModelID == model; });
                if (item != null)
                {
                    continue;
                }

                OnModelChoose(model, -1, 1);
                break;
            }

        }
        #endregion
        #region 右边
        /// <summary>
        /// Mirror of OnLeftClick in ascending order. For ModelID 3 the candidates are 4, 0, 1 and
        /// 2, and the first free one is requested with delta +1.
        /// </summary>
        public void OnRightClick()
        {
            Common.FarmData.Player player = Common.CacheManager.GetData<Common.FarmData.Player>();
            Common.FarmData.AdventurePlayer adventurePlayer = _roomInfo.Players.Find((x) => { return x.PlayerID == player.PlayerID; });
           
            int model = 0;
            //如果别人占用，向后一个模型寻找
            for (int i = 0; i < 4; i++)
            {
                model = (adventurePlayer.ModelID + i + 1) % 5;

                Common.FarmData.AdventurePlayer item = _roomInfo.Players.Find((x) => { return x.ModelID == model; });
                if (item != null)
                {
                    continue;
                }

                OnModelChoose(model, 1, 1);
                break;
            }
        }
        #endregion
        #region 设置玩家模型
        /// <summary>
        /// Asks the server for a model and retries up to three requests in total. Each failure
        /// steps the model by delta, wrapping within 0–4, and does not check occupancy again. For
        /// example, model 4 with delta +1 tries 4, then 0, then 1. Only the third failure shows an
        /// error. Nothing is sent once Status is 1.
        /// </summary>
        private void OnModelChoose(int model, int delta, int requestCount)
        {
            if (requestCount > 3)
            {
                return;
            }

            if (_roomInfo.Status == 1)
            {
                return;
            }

            Common.FarmData.AdventureSetModelReq req = new Common.FarmData.AdventureSetModelReq
            {
                ModelID = model,
            };
            Common.FarmHttp.PostData<Common.FarmData.AdventureSetModelResp>(Common.FarmUrl.AdventureSetModel, req, (err, resp) => {

                if (err != null)
                {
                    return;
                }

                if (resp.ErrorCode == Common.ErrorCode.Success)
                {
                    Common.FarmData.Player me = Common.CacheManager.GetData<Common.FarmData.Player>();
                    // Success updates only this player's own seat, using the model from this call.
                    OnPlayerChangeModel(me.PlayerID, model);
                }
                else
                {
                    if (requestCount == 3)
                    {
                        Common.FarmHttp.ShowError(resp);
                    }
                    else
                    {
                        requestCount++;
                        model += delta;
                        // Wraps the step so that 0 − 1 becomes 4 and 4 + 1 becomes 0, matching the
                        // % 5 range used by the click handlers.
                        if (model < 0)
                        {
                            model = 4;
                        }

                        if (model > 4)
                        {
                            model = 0;
                        }
                        OnModelChoose(model, delta, requestCount);
                    }
                }

            }, null);
        }
        #endregion
        #endregion
    }
}
