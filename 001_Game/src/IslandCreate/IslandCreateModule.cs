/*
 * Drives the island room setup dialog as the presenter for IslandCreateView: the view forwards
 * clicks here, and this class reads the cost, map, model and public choices back from it. OnOpen
 * takes one of two paths from the bundle. With "create" the player chooses everything; any other
 * open joins an existing AdventureRoom with its cost, map and public flag locked and only the
 * model left to choose. Clicks end in HTTP posts for a solo run, a new multiplayer room, or a room
 * join. On success the island modules are closed and the next game or room module is opened.
 * _modelIndex, _isMultiple and _roomInfo are shared across these steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using DG.Tweening;

namespace Game.IslandCreate
{
    public class IslandCreateModule : Module,IIslandCreatePresenter
    {
        IslandCreateView _view;

        /// <summary>
        /// Room being joined, or null in create mode; OnModelSelectClick uses the null to decide
        /// not to skip models taken by room players.
        /// </summary>
        private AdventureRoom _roomInfo;
        /// <summary>
        /// Set by OnOpen; OnCreateClick uses it to choose room creation (true) or joining (false).
        /// </summary>
        private bool _isCreate;
        /// <summary>
        /// Not reset when the dialog opens in create mode, so it reopens in whichever mode the
        /// player last switched to; join mode forces it to true.
        /// </summary>
        private bool _isMultiple;


        /// <summary>
        /// Position in ModelListConfig.Models, not a ModelID; the view also uses it as the toggle
        /// index and the preview prefab index.
        /// </summary>
        private int _modelIndex;



        //init
        public IslandCreateModule()
        {
        }

        public override void OnLoad(Bundle bundle)
        {
            // OnUnload releases this view entity by the same name, so the two names must match.
            RectTransform view = Manager<ViewManager>.Instance.LoadViewEntity("IslandCreateView");
            _view = new IslandCreateView(view);
            _view.SetPresenter(this);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("IslandCreateView");
        }

        public override void OnOpen(Bundle bundle)
        {
            _view.Show(AnimationShowType.StartingAt,null, 0.35f, Ease.OutBack);
            // Starts a background fetch of solo map IDs when none are cached; the result goes only
            // into the cache, where OnSingleStartClick reads it later.
            initMapList();

            // Only the string "create" selects create mode; any other open expects the bundle to
            // carry the AdventureRoom to join in ObjectValue.
            if(bundle!=null&&bundle.StringValue=="create")
            {
                _isCreate = true;
                _roomInfo = null;
                _view.SetMapChooseEnable(true);
                _view.SetCostChooseEnable(true);

                // A new room starts on the first model, with no model greyed out because the room
                // has no players yet.
                _modelIndex = 0;
                _view.SetModel(_modelIndex);
                

                _view.SetPublicSetEnable(true);
                _view.SetPublicChecked(false);
                _view.SetModelDisable(null);
                _view.SetBtnModeEnable(true);
                if(_isMultiple)
                {
                    _view.ShowMultiple();
                }
                else
                {
                    _view.ShowSingle();
                }
                
            }
            else
            {
                _isCreate = false;
                // Joining always uses the multiplayer layout, and the mode button is disabled so
                // the layout cannot be switched.
                _isMultiple = true;
                _view.ShowMultiple();
                _roomInfo = bundle.ObjectValue as AdventureRoom;

                _view.SetBtnModeEnable(false);
                _view.SetMapChooseEnable(false);
                _view.SetCostChooseEnable(false);
                _view.SetPublicSetEnable(false);
                // IsPublic 0 maps to a checked toggle, the same mapping OnCreateRoom uses when it
                // turns the toggle back into 0 or 1.
                _view.SetPublicChecked(_roomInfo.IsPublic == 0);
                _view.SetCost(_roomInfo.BaseCoin);
                // Server map IDs are one-based and toggle indices zero-based: MapID 3 selects
                // toggle 2.
                _view.SetMapIndex(_roomInfo.MapID-1);
                // Greys out models already used in the room and moves the selection to the first
                // free one.
                UpdateModels();
            }

            // Runs after either branch has settled the mode, because it reads _isMultiple.
            UpdateMapActive();
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
        }



        void initMapList()
        {
            // Solo map IDs are cached under this key, which OnSingleStartClick also reads; the
            // request is sent only when the cache is missing or empty.
            List<int> mapList = CacheManager.GetData<List<int>>("SingleMapIDs");
            if (mapList == null || mapList.Count == 0)
            {
                AdventureSingleMapListReq req = new AdventureSingleMapListReq();
                FarmHttp.PostData<AdventureSingleMapListResp>(FarmUrl.AdventureSingleMapList, req, (err, adventureSingleMapListResp) =>
                {
                    // Transport errors are dropped silently; error codes from the server are shown
                    // through FarmHttp.ShowError.
                    if (err != null)
                    { return; }

                    if (adventureSingleMapListResp.ErrorCode == ErrorCode.Success)
                    {
                        CacheManager.SetData("SingleMapIDs", adventureSingleMapListResp.MapIDs);

                    }
                    else
                    {
                        FarmHttp.ShowError(adventureSingleMapListResp);
                    }
                });

            }

        }


        void InitMultipleMapList()
        {

        }


        /// <summary>
        /// Multiplayer shows all three map toggles; solo shows only toggle 1, which is also the
        /// view's starting solo map index.
        /// </summary>
        void UpdateMapActive()
        {
            if (_isMultiple)
            {
                for (int i = 0; i < 3; i++)
                {
                    _view.SetMapActive(i, true);
                }
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    if (i == 1)
                    { _view.SetMapActive(i, true); }
                    else
                    { _view.SetMapActive(i, false); }
                }
            }

        }

        /// <summary>
        /// Requires _roomInfo to be set. Each configured model whose ModelID matches a player in
        /// the room is greyed out, and the first free model becomes the selection. Example with
        /// models A, B, C and one player on A: A is grey, B and C are white, and B is selected. If
        /// every model is taken, _modelIndex stays as it was.
        /// </summary>
        void UpdateModels()
        {
            bool selected = false;
            ModelListConfig modelConfig = CacheManager.GetData<ModelListConfig>();
            for (int i = 0; i < modelConfig.Models.Count; i++)
            {
                AdventurePlayer player = _roomInfo.Players.Find(x => x.ModelID == modelConfig.Models[i].ModelID);

                if (player != null)
                {
                    //Model Disable
                    _view.SetModelEnable(i, false);
                }
                else
                {
                    //Model able
                    _view.SetModelEnable(i, true);
                    if (!selected)
                    {
                        _modelIndex = i;
                        _view.SetModel(_modelIndex);
                        selected = true;
                    }
                }


            }
        }



        #region callbacks
        public void OnCloseClick()
        {
            // The module closes only in the hide animation's completion callback, so it stays open
            // while the animation plays.
            _view.Hide(AnimationHideType.Freeze, () =>
            {
                CloseModule("IslandCreate");
            });
        }

        public void OnCreateClick()
        {
            if (_isCreate)
            {
                OnCreateRoom();
            }
            else
            {
                OnJoinRoom();
            }
        }


        /// <summary>
        /// Starts a solo run with the cost from the view; the map is the first cached solo map ID,
        /// not the one chosen in the map toggle group.
        /// </summary>
        public void OnSingleStartClick()
        {
            ModelListConfig modelConfig = CacheManager.GetData<ModelListConfig>();
            List<int> mapList = CacheManager.GetData<List<int>>("SingleMapIDs");

            int costCount = _view.GetCost();
            int mapIndex = _view.GetMapIndex();

            Player player = CacheManager.GetData<Player>();
            // The coin check uses the locally cached Player before any request is sent; a
            // shortfall shows a toast about insufficient coins and stops.
            if (player.Coin < costCount)
            {
                Bundle bundle = new Bundle();
                bundle.StringValue = "阳光币不足！";
                EventManager.Post("Toast", bundle);
                return;
            }


            // With no cached map list, the click only starts a fetch and returns; the player must
            // click again after the list arrives.
            if (mapList == null || mapList.Count == 0)
            {
                initMapList();
                return;
            }

            AdventureSingleCreateRoomReq req = new AdventureSingleCreateRoomReq()
            {
                BaseCoin = costCount,
                MapID = mapList[0],
                ModelID = modelConfig.Models[_modelIndex].ModelID
            };
            FarmHttp.PostData<AdventureSingleCreateRoomResp>(FarmUrl.AdventureSingleCreateRoom, req, (err, adventureSingleCreateRoomResp) =>
            {
                if (err != null)
                { return; }

                if (adventureSingleCreateRoomResp.ErrorCode == ErrorCode.Success)
                {
                    Bundle bundle = new Bundle();
                    bundle.StringValue = "start";
                    bundle.ObjectValue = adventureSingleCreateRoomResp.Room;
                    // IslandSingleGame reads these keys as the Island screen's solo start sends them.
                    bundle.intDict["cost"] = costCount;
                    bundle.intDict["ModelID"] = req.ModelID;
                    bundle.intDict["MapID"] = adventureSingleCreateRoomResp.Room.MapID;
                    bundle.intDict["isHangUp"] = 0;
                    bundle.intDict["isAutoStop"] = 0;
                    // Both the island screen and this dialog close before the solo game opens with
                    // the bundle built above.
                    CloseModule("Island");
                    CloseModule("IslandCreate");
                    OpenModule("IslandSingleGame", bundle);
                }
                else
                {
                    FarmHttp.ShowError(adventureSingleCreateRoomResp);
                }
            });

        }

        /// <summary>
        /// Switches between the solo and multiplayer layouts; the view keeps a separate cost and
        /// map selection for each.
        /// </summary>
        public void OnModeChangeClick()
        {
            _isMultiple = !_isMultiple;
            if (_isMultiple)
            {
                _view.ShowMultiple();
            }
            else
            {
                _view.ShowSingle();
            }

            UpdateMapActive();
        }




        void OnCreateRoom()
        {
            ModelListConfig modelConfig = CacheManager.GetData<ModelListConfig>();

            int costCount = _view.GetCost();
            int mapIndex = _view.GetMapIndex();

            Player player = CacheManager.GetData<Player>();
            // A checked public toggle is sent as IsPublic 0 and an unchecked one as 1.
            int publicState = _view.GetPublicChecked() ? 0 : 1;

            if (player.Coin < costCount)
            {
                Bundle bundle = new Bundle();
                bundle.StringValue = "阳光币不足！";
                EventManager.Post("Toast", bundle);
                return;
            }


            // MapID is the toggle index plus one, so toggle 0 becomes MapID 1; ModelID comes from
            // the configured model at _modelIndex.
            AdventureCreateRoomReq req = new AdventureCreateRoomReq()
            {
                BaseCoin = costCount,
                MapID = mapIndex + 1,
                ModelID = modelConfig.Models[_modelIndex].ModelID,
                IsPublic = publicState
            };
            FarmHttp.PostData<AdventureCreateRoomResp>(FarmUrl.AdventureCreateRoom, req, (err, adventureCreateRoomResp) =>
            {
                if (err != null)
                { return; }

                if (adventureCreateRoomResp.ErrorCode == ErrorCode.Success)
                {
                    Bundle bundle = new Bundle();
                    // The room is tagged "create" here, while OnJoinRoom tags its room "join".
                    bundle.StringValue = "create";
                    bundle.ObjectValue = adventureCreateRoomResp.Room;
                    OpenModule("IslandRoom", bundle);
                    CloseModule("IslandCreate");
                    CloseModule("Island");
                }
                else
                {
                    FarmHttp.ShowError(adventureCreateRoomResp);
                }

            });


        }


        /// <summary>
        /// Joins _roomInfo with the selected model and handles three outcomes: success, error code
        /// 406, and any other error code.
        /// </summary>
        void OnJoinRoom()
        {

            ModelListConfig modelConfig = CacheManager.GetData<ModelListConfig>();

            AdventureJoinRoomReq req = new AdventureJoinRoomReq()
            {
                RoomID = _roomInfo.RoomID,
                ModelID = modelConfig.Models[_modelIndex].ModelID
            };
            FarmHttp.PostData<AdventureJoinRoomResp>(FarmUrl.AdventureJoinRoom, req, (err, adventureJoinRoomResp) =>
            {
                if (err != null)
                { return; }

                if (adventureJoinRoomResp.ErrorCode == ErrorCode.Success)
                {
                    Bundle bundle = new Bundle();
                    bundle.StringValue = "join";
                    bundle.ObjectValue = adventureJoinRoomResp.Room;

                    OpenModule("IslandRoom", bundle);
                    CloseModule("IslandRoomList");
                    CloseModule("IslandCreate");
                    CloseModule("Island");

                    // After a successful join, the room's BaseCoin is deducted from the cached
                    // Player and change.coin is posted with an empty bundle.
                    Player self = CacheManager.GetData<Player>();
                    self.Coin -= adventureJoinRoomResp.Room.BaseCoin;
                    {
                        Bundle bundleCoin = new Bundle();
                        EventManager.Post("change.coin", bundleCoin);
                    }
               }
                else if (adventureJoinRoomResp.ErrorCode == 406)
                {
                    // On code 406 a dialog says the model is already taken. The reply's Error text
                    // is then read as comma-separated ModelIDs, for example "2,5", and these
                    // replace the room's player list.
                    Bundle bundleToast = new Bundle();
                    bundleToast.StringValue = "模型已被选择，请重新选择。";
                    EventManager.Post("Dialog", bundleToast);

                    string[] models = adventureJoinRoomResp.Error.Split(',');
                    _roomInfo.Players.Clear();
                    for (int i = 0; i < models.Length; i++)
                    {
                        AdventurePlayer newPlayer = new AdventurePlayer();
                        // int.Parse throws on any entry that is not a plain integer.
                        newPlayer.ModelID = int.Parse(models[i]);
                        _roomInfo.Players.Add(newPlayer);
                    }

                    // Greys out the taken models again and reselects the first free one so the
                    // player can retry.
                    UpdateModels();
                }
                else
                {
                    FarmHttp.ShowError(adventureJoinRoomResp);
                }

            });

        }

        /// <summary>
        /// Selects the clicked model or, when joining, the next free one going forward with
        /// wraparound, skipping models held by room players. Example with 4 models and model 3
        /// taken: i=0 checks index 3, then i=1 gives 4, which wraps to 0 and is selected if free.
        /// If all are taken, _modelIndex keeps the clicked index and the view is not updated.
        /// </summary>
        public void OnModelSelectClick(int index)
        {
            _modelIndex = index;

            ModelListConfig modelConfig = CacheManager.GetData<ModelListConfig>();
            for (int i = 0; i < modelConfig.Models.Count; i++)
            {
                int modelIndex = _modelIndex + i;
                if (modelIndex >= modelConfig.Models.Count)
                {
                    modelIndex -= modelConfig.Models.Count;
                }

                if (_roomInfo != null)
                {
                    AdventurePlayer player = _roomInfo.Players.Find(x => x.ModelID == modelConfig.Models[modelIndex].ModelID);
                    if (player != null)
                    { continue; }
                }

                _modelIndex = modelIndex;
                _view.SetModel(_modelIndex);
                return;
            }

        }

        #endregion

    }
}
