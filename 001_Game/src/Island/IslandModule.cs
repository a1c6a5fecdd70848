/*
 * Drives the island lobby as the presenter for IslandView and IslandHelpView. OnLoad builds both
 * views and the model carousel and must run before OnOpen. OnOpen shows the lobby and then either
 * pops the help panel or passes a reconnect on to a room or game module. The solo-map ID list is
 * cached under "SingleMapIDs" and fetched when missing. OnStartClick combines that list with the
 * stake from IslandView and the carousel page to create a solo room before handing off to
 * IslandSingleGame. The help panel's never-hint choice is kept in PlayerPrefs.
 */
using System.Collections.Generic;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Island
{
    public class IslandModule : Module, IIslandPresenter
    {
        /// <summary>
        /// PlayerPrefs key holding 1 when the player chose not to see the help panel on entry, and
        /// 0 or nothing otherwise.
        /// </summary>
        private const string KEY_NEVER_HINT = "KEY_NEVER_HINT";
    
        private IslandView _view;
        private IslandHelpView _helpView;
        private ModelPageView _modelPageView;
        
        public IslandModule ()
        {
            
        }
        
        public override void OnLoad (Bundle bundle)
        {
            RectTransform rectTransform = Manager<ViewManager>.Instance.LoadViewEntity("IslandView");
            _view = new IslandView(rectTransform);
            _view.SetPresenter(this);
            
            // The model carousel lives inside IslandView's hierarchy, so it is built from the same
            // loaded entity.
            Transform modelRootTransform = rectTransform.Find("Content/ModelRoot");
            _modelPageView = new ModelPageView(modelRootTransform);
            
            RectTransform rectTransform2 = Manager<ViewManager>.Instance.LoadViewEntity("IslandHelpView");
            _helpView = new IslandHelpView(rectTransform2);
            _helpView.SetPresenter(this);
            
            Manager<AudioManager>.Instance.LoadAudioClip("audios/bgm_square_1", "audios/bgm_square_1");
        }
        
        public override void OnUnload (Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("IslandView");
            Manager<ViewManager>.Instance.UnloadViewEntity("IslandHelpView");
        }

        public override void OnOpen (Bundle bundle)
        {
            InitMapList();
            
            Manager<AudioManager>.Instance.PlayBgm("audios/bgm_square_1");

            _view.ShowAsNoMask();
            
            if (bundle != null && !string.IsNullOrEmpty(bundle.StringValue))
            {
                if (bundle.StringValue == "hall")
                {
                    // Only entries from the hall may show the help panel automatically, and only
                    // while the stored flag is 0.
                    int isNeverHint = PlayerPrefs.GetInt(KEY_NEVER_HINT, 0);
                    if (isNeverHint == 0)
                    {
                        // Within this branch the flag is 0, so the toggle always starts unchecked.
                        _helpView.SetHintNever(isNeverHint == 1);
                        _helpView.Show();
                    }
                }
                else
                {
                    // Any other non-empty string is treated as a reconnect: ObjectValue must be an
                    // AdventureRoom, and the same room object is passed on with the string
                    // replaced by "reconnect".
                    Bundle bundleToIsland = new Bundle();
                    bundleToIsland.StringValue = "reconnect";
                    bundleToIsland.ObjectValue = bundle.ObjectValue;

                    AdventureRoom room = bundle.ObjectValue as AdventureRoom;
                    // Status 0 sends the player to the room module; any other status goes straight
                    // to the running game.
                    if (room.Status == 0)
                    {
                        Module.OpenModule("IslandRoom", bundleToIsland);
                    }
                    else
                    {
                        OpenModule("IslandGame", bundleToIsland);
                    }
                }
            }
        }

        public override void OnClose (Bundle bundle)
        {
            _view.Hide();
        }
        
        private void InitMapList()
        {
            //检查一次列表 如果空了重新获取
            var mapIDs = CacheManager.GetData<List<int>>("SingleMapIDs");
            // The request is asynchronous, so callers in the same frame still see an empty cache;
            // a transport error is dropped without retry, and a server error code is shown to the
            // player.
            if (mapIDs == null || mapIDs.Count == 0)
            {
                AdventureSingleMapListReq req = new AdventureSingleMapListReq();
                FarmHttp.PostData<AdventureSingleMapListResp>(FarmUrl.AdventureSingleMapList, req, (err, adventureSingleMapListResp) =>
                {
                    if (err != null)
                    {
                        return;
                    }
                    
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
        
        public void OnCloseClick () 
        {
            Module.CloseModule("Island");
            
            //回到首页
            Module.OpenModule("Hall");
        }
        
        public void OnStartClick () 
        {
            // The carousel page is used directly as an index into this config's Models list, both
            // here and inside the response callback.
            ModelListConfig modelConfig = CacheManager.GetData<ModelListConfig>();
            
            // Only the first map ID is used for a solo run; if the list has not arrived yet it is
            // requested again and this press is ignored.
            var mapIDs = CacheManager.GetData<List<int>>("SingleMapIDs");
            if (mapIDs == null || mapIDs.Count == 0)
            {
                InitMapList();
                return;
            }

            // cost and modelIndex are read at press time and captured by the callback, so later
            // edits or scrolling do not change what is sent to the game.
            int cost = _view.GetCost();
            
            Player player = CacheManager.GetData<Player>();
            int modelIndex = _modelPageView.GetPage();
            // The coin check runs before any request, so an insufficient balance shows a toast and
            // nothing is posted.
            if (player.Coin < cost)
            {
                Bundle toastBundle = new Bundle();
                toastBundle.StringValue = "阳光币不足！";
                EventManager.Post("Toast", toastBundle);
                return;
            }
            
            AdventureSingleCreateRoomReq req = new AdventureSingleCreateRoomReq()
            {
                BaseCoin = cost,
                MapID = mapIDs[0],
                ModelID = modelConfig.Models[modelIndex].ModelID,
            };
            
            FarmHttp.PostData<AdventureSingleCreateRoomResp>(FarmUrl.AdventureSingleCreateRoom, req, (err, adventureSingleCreateRoomResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (adventureSingleCreateRoomResp.ErrorCode == ErrorCode.Success)
                {
                    // The game bundle carries the chosen cost and model, the map ID taken from the
                    // server's room, the room itself, and hang-up and auto-stop both off.
                    Bundle bundle = new Bundle();
                    bundle.intDict["cost"] = cost;
                    bundle.intDict["ModelID"] = modelConfig.Models[modelIndex].ModelID;
                    bundle.intDict["MapID"] = adventureSingleCreateRoomResp.Room.MapID;
                    bundle.StringValue = "start";
                    bundle.ObjectValue = adventureSingleCreateRoomResp.Room;
                    bundle.intDict["isHangUp"] = 0;
                    bundle.intDict["isAutoStop"] = 0;

                    Module.CloseModule("Island");
                    Module.LoadModule("Loading");
                    Module.OpenModuleAsync("IslandSingleGame", bundle);
                }
                else
                {
                    FarmHttp.ShowError(adventureSingleCreateRoomResp);
                }
            });
        }
        
        public void OnJoinClick ()
        {
            Module.OpenModule("IslandRoomList");
        }
        
        public void OnCreateClick()
        {
            Bundle bundle = new Bundle();
            bundle.StringValue = "create";
            Module.OpenModule("IslandCreate", bundle);
        }
        
        public void OnToggleNeverHintChange(bool value)
        {
            // Stores 1 for checked and 0 for unchecked, the values OnOpen and OnHelpClick compare
            // against.
            PlayerPrefs.SetInt(KEY_NEVER_HINT, value ? 1 : 0);
        }
        
        public void OnHelpClick()
        {
            // Unlike the hall entry path, the help button shows the panel whatever the flag is and
            // only mirrors the flag into the toggle.
            int isNeverHint = PlayerPrefs.GetInt(KEY_NEVER_HINT, 0);
            _helpView.SetHintNever(isNeverHint == 1);
            _helpView.Show();
        }
    }
}
