/*
 * Runs the main hall screen as a framework module. OnLoad builds the view, wires its click
 * callbacks to the handlers below, and caches bag and farm data from two server requests; OnUnload
 * releases the same view and audio clip. OnOpen registers four events, picks which hall badges and
 * buttons to show from cached and fetched data, and starts two coroutines, one polling mail and
 * one polling the farm and ranch red dots. Each coroutine loops only while its own field still
 * refers to it, so clearing the field ends it just as StopCoroutine does. OnClose undoes the
 * registrations and stops both coroutines.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.U2D;
using Game.Common.FarmConfigData;
using Game.PlayerMission;

namespace Game.Hall
{
    public class Hall : global::Framework.Core.Module
    {
        /// <summary>
        /// View wrapper created in OnLoad; every handler and server callback drives the screen
        /// through it, so OnOpen and the click handlers assume OnLoad has already run.
        /// </summary>
        private HallView m_view;
        /// <summary>
        /// Set when OnOpen shows the hand guide over the farm node for a new player; OnFarmClick
        /// reads it to restore that node and close the Guide module exactly once.
        /// </summary>
        private bool _isGuidingFarm = false;
        private bool _isGuideHelp;
        /// <summary>
        /// Seconds between mail checks, handed to the polling coroutine's WaitForSeconds, so a
        /// value of 10 means one check roughly every ten seconds while polling is on.
        /// </summary>
        private int _emailUpdateInterval = 10;

        /// <summary>
        /// Holds the running mail-polling coroutine. GetNewMail(float) loops while this is
        /// non-null, so setting it to null both marks polling as off and ends the loop on its next
        /// wake-up.
        /// </summary>
        private IEnumerator m_getNewMailRoutine;
        /// <summary>
        /// Holds the red-dot coroutine from CheckMessageActive, which sets this back to null itself
        /// once nothing is left to watch.
        /// </summary>
        private IEnumerator _checkMessageActiveRoutine;

        public Hall(){}

        /// <summary>
        /// Must run before OnOpen: it creates m_view, which every later method dereferences without
        /// checking.
        /// </summary>
        public override void OnLoad(global::Framework.Core.Bundle bundle)
        {
            // Loaded here and released in OnUnload under the same key; OnOpen plays it by that
            // key.
            AudioManager.Instance.LoadAudioClip("bgm_square_1", "Audios/bgm_square_1");

            // The view callbacks are plain delegates, so each must be assigned here before the
            // player can tap the matching element.
            var entity = ViewManager.Instance.LoadViewEntity("HallView");
            m_view = new HallView(entity);
            m_view.OnColosseumClick = OnColosseumClick;
            m_view.OnFarmClick = OnFarmClick;
            m_view.OnGoodsClick = OnGoodsClick;
            m_view.OnIslandClick = OnIslandClick;
            m_view.OnMissionClick = OnMissionClick;
            m_view.OnPastureClick = OnPastureClick;
            m_view.OnSignClick = OnSignClick;
            m_view.OnShopManClick = OnShopManClick;
            m_view.OnEmailClick = OnEmailClick;
            m_view.OnIntrodutionClick = OnIntrodutionClick;
            m_view.OnPlayerMissionClick = OnPlayerMissionClick;
            m_view.OnAuctionClick = OnAuctionClick;

            // The Player must already be in the cache; its PlayerID keys the farm request below.
            var player = CacheManager.GetData<Player>();

            var showMyBagReq = new ShowMyBagReq();
            // The bag and farm requests are sent back to back and their callbacks may complete in
            // either order; on an error or a failed code each only logs, leaving the cache as it
            // was.
            FarmHttp.PostData<ShowMyBagResp>(FarmUrl.ShowMyBag, showMyBagReq, (err, showMyBagResp) =>
            {
                if (err != null)
                {
                    LogTool.Debug(err);
                    return;
                }
				if (showMyBagResp.ErrorCode == ErrorCode.Success)
				{
					PlayerInfo.InitItems(showMyBagResp.Items); WareData.Instance.InitData();
				}
				else
				{
					LogTool.Debug(showMyBagResp.Error);
				}
            }, isShowLoading: true);

            var getFarmReq = new GetFarmReq { PlayerID = player.PlayerID };
            FarmHttp.PostData<GetFarmResp>(FarmUrl.GetFarm, getFarmReq, (err, getFarmResp) =>
            {
                if (err != null)
                {
                    LogTool.Debug(err);
                    return;
                }
				if (getFarmResp.ErrorCode == ErrorCode.Success)
				{
					// Farmlands is stored under a string key; CheckMessageActive reads that same
					// key, and until this callback runs it sees null and keeps polling.
					CacheManager.SetData<Farm>(getFarmResp.Farm); CacheManager.SetData("Farmlands", getFarmResp.Farmlands);
				}
				else
				{
					LogTool.Debug(getFarmResp.Error);
				}
            }, isShowLoading: true);
        }

        /// <summary>
        /// Releases exactly what OnLoad acquired, under the same names.
        /// </summary>
        public override void OnUnload(Bundle bundle)
        {
            AudioManager.Instance.UnloadAudioClip("bgm_square_1");
            ViewManager.Instance.UnloadViewEntity("HallView");
        }

        public override void OnOpen(Bundle bundle)
        {
            m_view.ShowAsNoMask();

            // Every event registered here is unregistered in OnClose; adding one here needs a
            // matching UnRegister there.
            EventManager.Register("update.playerMissionMessage", UpdatePlayerMissionMessage);
            EventManager.Register("change.hasNewMail", OnNewMailChange);
            EventManager.Register("email.close", OnMailModuleClose);
            EventManager.Register("change.itemShop", OnItemShopChange);

            AudioManager.Instance.PlayBgm("bgm_square_1");

            var player = CacheManager.GetData<Player>();

            // The player-mission button stays visible until midnight at the start of the fifteenth
            // day after account creation. The time of day is dropped before adding 15 days, so
            // accounts created early or late on day D share the deadline D+15 at 00:00.
            // DateTime.Parse throws if CreateTime is not a parseable date.
            var beginTime = DateTime.Parse(player.CreateTime);
            var deadLine = new DateTime(beginTime.Year, beginTime.Month, beginTime.Day);
            deadLine = deadLine.AddDays(15);

            if ((deadLine - DateTime.Now).Ticks >= 0)
            {
                m_view.SetBtnPlayerMissionActive(true);

                var listTreasureAchieveReq = new ListTreasureAchieveReq();
                FarmHttp.PostData<ListNormalAchieveResp>(FarmUrl.ListTreasureAchieve, listTreasureAchieveReq, (err, listTreasureAchieveResp) =>
                {
                    if (err != null)
                    {
                        LogTool.Debug(err);
                        return;
                    }
                    if (listTreasureAchieveResp.ErrorCode == ErrorCode.Success)
                    {
                        CacheManager.SetData<List<PlayerQuest>>(listTreasureAchieveResp.List);
                        // The freshly fetched list is cached and also fed straight into the same
                        // handler that the update.playerMissionMessage event reaches.
                        UpdatePlayerMissionMessage(new Bundle { ObjectValue = listTreasureAchieveResp.List });
                    }
                    else
                    {
                        FarmHttp.ShowError(listTreasureAchieveResp);
                    }
                }, isShowLoading: true);
            }
            else
            {
                m_view.SetBtnPlayerMissionActive(false);
            }

            // Both branches test StringValue, so the farm and login cases are exclusive. HallInfo
            // opens on every path, with the guide-farmback hint only for a new player returning
            // from the farm; that player's IsNew flag is cleared so the hint appears once.
            if (bundle != null && bundle.StringValue == "farm")
            {
                var loginResp = CacheManager.GetData<LoginResp>();
                if (loginResp.IsNew)
                {
                    loginResp.IsNew = false;
                    var farmInfoBundle = new Bundle();
                    farmInfoBundle.StringValue = "guide-farmback";
                    Module.OpenModule("HallInfo", farmInfoBundle);
                }
                else
                {
                    Module.OpenModule("HallInfo");
                }
            }
            else
            {
                Module.OpenModule("HallInfo");
            }

            // Checks meant to run once per session sit behind the login bundle; reopening the hall
            // from another module skips them and relies on cached values instead.
            if (bundle != null && bundle.StringValue == "login")
            {
                AnimalDataUpdater.instance.CheckUpdateOnce();
                AnimalDataUpdater.instance.UpdateFood();

                var loginResp = CacheManager.GetData<LoginResp>();
                if (loginResp.IsNew)
                {
                    // For a new player, a hand guide is attached to the farm node and
                    // _isGuidingFarm is set so that OnFarmClick can undo it.
                    _isGuidingFarm = true;
                    var guideBundle = new Bundle();
                    guideBundle.StringValue = "Hand";
                    var handNode = m_view.GetFarmNode();
                    guideBundle.ObjectValue = handNode;
                    Module.OpenModule("Guide", guideBundle);
                }
                else
                {
                    // An empty RoomID asks the server for any unfinished single-player adventure
                    // room; a non-null Room in the reply means one exists.
                    var adventureSingleRoomInfoReq = new AdventureSingleRoomInfoReq
                    {
                        RoomID = string.Empty
                    };
                    FarmHttp.PostData<AdventureSingleRoomInfoResp>(FarmUrl.AdventureSingleRoomInfo, adventureSingleRoomInfoReq, (err, adventureSingleRoomInfoResp) =>
                    {
                        if (err != null)
                        {
                            LogTool.Debug(err);
                            return;
                        }
                        if (adventureSingleRoomInfoResp.ErrorCode == ErrorCode.Success)
                        {
                            if (adventureSingleRoomInfoResp.Room != null)
                            {
                                var dBundle = new Bundle();
                                dBundle.StringValue = "您在冒险岛中有未完成的对局，立即进入？";
                                dBundle.stringDict["ok"] = "进入";
                                // Accepting closes the hall, loads the Loading module and opens
                                // the single game with the room, its BaseCoin as cost, the
                                // player's model, the map, and both hang-up and auto-stop flags
                                // set to 0.
                                dBundle.callbackDict["ok"] = () =>
                                {
                                    var bundle = new Bundle();
                                    bundle.StringValue = adventureSingleRoomInfoResp.Room.RoomID;
                                    bundle.ObjectValue = adventureSingleRoomInfoResp.Room;
                                    bundle.intDict["cost"] = adventureSingleRoomInfoResp.Room.BaseCoin;
                                    bundle.intDict["ModelID"] = adventureSingleRoomInfoResp.Room.Player.ModelID;
                                    bundle.intDict["MapID"] = adventureSingleRoomInfoResp.Room.MapID;
                                    bundle.intDict["isHangUp"] = 0;
                                    bundle.intDict["isAutoStop"] = 0;
                                    Module.CloseModule("Hall");
                                    Module.LoadModule("Loading");
                                    Module.OpenModule("IslandSingleGame", bundle);
                                };
                                EventManager.Post("Dialog", dBundle);
                            }
                        }
                        else
                        {
                            LogTool.Debug(adventureSingleRoomInfoResp.Error);
                        }
                    }, isShowLoading: true);


                    // Events are fetched at most once per cache lifetime; once GameEvents is
                    // cached, later logins skip both the request and the Notice popup.
                    var gameEvents = CacheManager.GetData<List<GameEvent>>("GameEvents");
                    if (gameEvents == null)
                    {
                        var getEvnetReq = new GetEventsReq();
                        FarmHttp.PostData<GetEventsResp>(FarmUrl.GetEvents, getEvnetReq, (err, getEventResp) =>
                        {
                            if (err != null)
                            {
                                LogTool.Debug(err);
                                return;
                            }
                            // The hall may have closed while the request was in flight; an absent
                            // or inactive view object turns the late response into a no-op.
                            if (m_view == null || m_view.gameObject == null || !m_view.gameObject.activeSelf)
                                return;
                            if (getEventResp.ErrorCode == ErrorCode.Success)
                            {
                                CacheManager.SetData("GameEvents", getEventResp.Result);
                                var noticePopUp = false;
                                // Notice opens once if at least one event has both IsEnabled and
                                // IsPopup equal to 1; the loop stops at the first such event.
                                for (int i = 0; i < getEventResp.Result.Count; i++)
                                {
                                    var gameEvent = getEventResp.Result[i];
                                    if (gameEvent.IsEnabled == 1 && gameEvent.IsPopup == 1)
                                    {
                                        noticePopUp = true;
                                        break;
                                    }
                                }
                                if (noticePopUp)
                                {
                                    Module.OpenModule("Notice");
                                }
                            }
                            else
                            {
                                var noticeEventBundle = new Bundle();
                                noticeEventBundle.StringValue = "获取公告信息失败";
                                EventManager.Post("Toast", noticeEventBundle);
                            }
                        }, m_view, isShowLoading: true);
                    }
                }

                //获得电商数据
                var businessmanInfoReq = new BusinessmanInfoReq();
                // Sent on every login, for new players too, with no loading indicator. The
                // BusinessmanBase it caches is what later hall openings and OnItemShopChange read.
                FarmHttp.PostData<BusinessmanInfoResp>(FarmUrl.BusinessmanInfo, businessmanInfoReq, (err, businessmanInfoResp) =>
                {
                    if (err != null)
                    {
                        LogTool.Debug(err);
                        return;
                    }
                    if (m_view == null || m_view.gameObject == null || !m_view.gameObject.activeSelf)
                        return;
                    if (businessmanInfoResp.ErrorCode == ErrorCode.Success)
                    {
                        var businessmanBase = businessmanInfoResp.Businessman;

                        CacheManager.SetData<BusinessmanBase>(businessmanBase);

                        // The shop man appears only when the businessman has at least one game
                        // item; a null businessman or a null item list hides it.
                        m_view.SetShopManActive(businessmanBase != null && businessmanBase.GameItems != null && businessmanBase.GameItems.Count > 0);
                    }
                    else
                    {
                        Debug.Log(businessmanInfoResp.Error);
                    }
                }, m_view, isShowLoading: false);
            }
            else
            {
                var boatData = CacheManager.GetData<BoatData>();
                if (boatData != null && boatData.isAction) { } //如果小船在出动就不进入，等被动事件
                else
                {
                    var businessmanBase = CacheManager.GetData<BusinessmanBase>();
                    m_view.SetShopManActive(businessmanBase != null && businessmanBase.GameItems != null && businessmanBase.GameItems.Count > 0);
                }
            }

            // A cached true flag means mail is already known, so one check is sent and no polling
            // starts. Otherwise any old polling coroutine is stopped before a fresh one replaces
            // it, so two loops never share the field.
            bool hasNewMail = CacheManager.GetData<bool>("HasNewMail");
            if (hasNewMail)
            {
                m_view.SetNewMailActive(true);
                GetNewMail();
            }
            else
            {
                m_view.SetNewMailActive(false);

                if (m_getNewMailRoutine != null)
                {
                    StopCoroutine(m_getNewMailRoutine);
                    m_getNewMailRoutine = null;
                }

                m_getNewMailRoutine = GetNewMail(_emailUpdateInterval);
                StartCoroutine(m_getNewMailRoutine);
            }

            InitMission();

            // Started on every open and stopped in OnClose; the coroutine may also finish by
            // itself once both dots are settled.
            _checkMessageActiveRoutine = CheckMessageActive();
            StartCoroutine(_checkMessageActiveRoutine);
        }

        private void UpdatePlayerMissionMessage(Bundle bundle)
        {
            // The bundle must carry a List<PlayerQuest>; the as-cast gives null for anything else.
            var playerMissions = bundle.ObjectValue as List<PlayerQuest>;
            // Incomplete quests can turn the badge on by themselves, apart from the stage logic
            // further down.
            var playerMissionsInComplete = playerMissions.FindAll(x => (x.State == (int)TreasureState.InComplete));
            var player = CacheManager.GetData<Player>();
            bool showMessageActive = false;
            if (playerMissionsInComplete != null)
            {
                foreach (var playerMission in playerMissionsInComplete)
                {
                    // An incomplete quest counts once the player's level reaches its QuestID minus
                    // 100000; for example, quest 100005 counts from level 5.
                    if (playerMission.QuestID - 100000 <= player.Level)
                    {
                        showMessageActive = true;
                        break;
                    }
                }
            }

            var missionConfig = CacheManager.GetData<MissionConfig>();
            var missionTreasures = missionConfig.data.FindAll(x => x.MainQuestType == (int)TaskConditionEnum.Treasures);
            var successInfo = playerMissions.FindAll(x => (x.State == (int)TreasureState.Success));

            // Sum, over successful quests, of the first reward item's count in the matching
            // treasure entry of the mission config.
            var lastedGotMission = 0;
            for (int i = 0; i < successInfo.Count; i++)
            {
                lastedGotMission += missionTreasures.Find(x => x.QuestID == successInfo[i].QuestID).RewardItems[0].ItemCount;
            }

            var gameParamConfig = CacheManager.GetData<GameParamConfig>();
            // TreasureStage is a comma-separated list of integers read with int.Parse, so any
            // non-numeric piece throws.
            var gameParamItem = gameParamConfig.data.Find(x => x.ParamName == nameof(GameParamNameEnum.TreasureStage));
            var stages = gameParamItem.ParamValue.Split(',');
            var nums = new List<int>();
            for (int i = 0; i < stages.Length; i++)
            {
                var num = int.Parse(stages[i]);
                nums.Add(num);
            }

            // One state per stage, all starting as UnPack; the passes below raise reached stages
            // to Packing and then a leading run of them to Packed.
            var redPackStates = new List<RedPackState>();
            for (int i = 0; i < nums.Count; i++)
            {
                redPackStates.Add((RedPackState.UnPack));
            }

            // Turns per-stage amounts into running totals; stages 10,20,30 become thresholds
            // 10,30,60.
            var combineNum = GetAllCombine(nums);

            // Finds the last threshold the earned total reaches. With thresholds 10,30,60, a total
            // of 35 stops at i=2 and steps back to 1, so stages 0 and 1 become Packing. A total of
            // 5 gives -1 and marks none, and 70 never breaks, leaving 2 and marking all three.
            var packingIndex = 0;
            for (int i = 0; i < combineNum.Count; i++)
            {
                packingIndex = i;
                if (lastedGotMission - combineNum[packingIndex] < 0)
                {
                    packingIndex--;
                    break;
                }
            }
 
            for (int i = 0; i < (packingIndex + 1); i++)
            {
                redPackStates[i] = RedPackState.Packing;
            }

            // When the cached TreasureSum equals the earned total, only the incomplete-quest check
            // decides the badge and the stage states are not consulted.
            if (player.TreasureSum == lastedGotMission)
            {
                m_view.SetPlayerMissionMessageActive(showMessageActive);
                return;
            }

            // Looks for the threshold equal to the earned total minus TreasureSum. With thresholds
            // 10,30,60, earned 35 and TreasureSum 5, the difference is 30, so index stops at 1 and
            // stages 0 and 1 become Packed. With no equal threshold, index runs up to the count
            // and the bounded loop below marks every stage Packed.
            var index = 0;
            for (int i = 0; i < combineNum.Count; i++)
            {
                if (lastedGotMission - player.TreasureSum == combineNum[index])
                    break;

                index++;
            }

            for (int i = 0; i < (index + 1) && i < redPackStates.Count; i++)
            {
                redPackStates[i] = RedPackState.Packed;
            }

            // The badge also shows when some reached stage is still Packing after that pass.
            foreach (var redPackState in redPackStates)
            {
                if (redPackState == RedPackState.Packing)
                {
                    showMessageActive = true;
                    break;
                }
            }

            m_view.SetPlayerMissionMessageActive(showMessageActive);
        }

        /// <summary>
        /// Builds running totals recursively: it records the first element, folds the second into
        /// it and recurses. [10,20,30] records 10, becomes [30,30] and records 30, then becomes
        /// [60] and records 60. The list passed in is changed in place and ends with one element,
        /// and an empty list throws at nums[0].
        /// </summary>
        private List<int> GetAllCombine(List<int> nums, List<int> res = null)
        {
            if (res == null)
            {
                res = new List<int>();
            }

            res.Add(nums[0]);
            if (nums.Count == 1)
            {
                return res;
            }
            nums[0] += nums[1];
            nums.RemoveAt(1);
            res = GetAllCombine(nums, res);
            return res;
        }

        /// <summary>
        /// One mail check in two stages. GetNewMails returns a count, and only a positive count
        /// leads to fetching the full list with MinMailID 0 to decide whether the badge shows. Each
        /// outcome that gets a reply writes HasNewMail to the cache and sets the badge, and finding
        /// mail stops the polling coroutine so the badge stays until another handler changes it.
        /// </summary>
        private void GetNewMail()
        {
            var getNewMailsReq = new GetNewMailsReq();

            FarmHttp.PostData<GetNewMailsResp>(FarmUrl.GetNewMails, getNewMailsReq, (err, getNewMailsResp) =>
            {
                if (err != null)
                {
                    LogTool.Debug(err);
                    return;
                }
                // Skips the reply if the view's object is gone by the time it arrives.
                if (m_view.gameObject == null)
                    return;

                if (getNewMailsResp.Count > 0)
                {
                    var getMyMailsReq = new GetMyMailsReq
                    {
                        MinMailID = 0
                    };
                    FarmHttp.PostData<GetMyMailsResp>(FarmUrl.GetMyMails, getMyMailsReq, (error, getMyMailsResp) =>
                    {
                        if (error != null)
                        {
                            LogTool.Debug(error);
                            return;
                        }
                        if (getMyMailsResp.ErrorCode == ErrorCode.Success)
                        {
                            var hasMail = false;
                            for (int i = 0; i < getMyMailsResp.Mails.Count; i++)
                            {
                                var mail = getMyMailsResp.Mails[i];
                                // A mail counts when its state is 0, or its state is 1 and it
                                // still carries items. Type 11 mail counts only once its
                                // CreateTime is at least five minutes behind the local clock, so
                                // one created at minute 0 counts from minute 5.
                                if (mail.MailState == 0
                                    || (mail.MailState == 1 && (mail.MailItems != null && mail.MailItems.Count != 0)))
                                {
                                    if (mail.MailType == 11)
                                    {
                                        if (mail.CreateTime.AddMinutes(5) <= DateTime.Now)
                                        {
                                            hasMail = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        hasMail = true;
                                        break;
                                    }
                                }
                            }
                            if (hasMail)
                            {
                                CacheManager.SetData("HasNewMail", true);
                                m_view.SetNewMailActive(true);
                                // Found mail ends polling; later polling is restarted only by
                                // OnOpen, OnNewMailChange or OnMailModuleClose.
                                if (m_getNewMailRoutine != null)
                                {
                                    StopCoroutine(m_getNewMailRoutine);
                                    m_getNewMailRoutine = null;
                                }
                            }
                            else
                            {
                                m_view.SetNewMailActive(false);
                                CacheManager.SetData("HasNewMail", false);
                            }
                        }
                        else
                        {
                            m_view.SetNewMailActive(false);
                            CacheManager.SetData("HasNewMail", false);
                        }
                    }, m_view, isShowLoading: true);
                }
                else
                {
                    m_view.SetNewMailActive(false);
                    CacheManager.SetData("HasNewMail", false);
                }
            }, m_view, isShowLoading: false);
        }

        /// <summary>
        /// Polls by running the one-shot check and then sleeping deltaTime seconds, so the first
        /// check runs at once. The loop tests the field rather than a local, so clearing
        /// m_getNewMailRoutine from a callback ends it after the current wait.
        /// </summary>
        private IEnumerator GetNewMail(float deltaTime)
        {
            while (m_getNewMailRoutine != null)
            {
                GetNewMail();
                yield return new WaitForSeconds(deltaTime);
            }
        }

        /// <summary>
        /// Reacts to HasNewMail changing elsewhere, and stops any polling first. If mail is still
        /// flagged, only the badge is shown. Otherwise the badge is cleared and polling restarts,
        /// unless the Email module is open, in which case restarting is left to the email.close
        /// handler.
        /// </summary>
        private void OnNewMailChange(Bundle bundle)
        {
            if (m_getNewMailRoutine != null)
            {
                StopCoroutine(m_getNewMailRoutine);
                m_getNewMailRoutine = null;
            }

            bool hasNewMail = CacheManager.GetData<bool>("HasNewMail");
            if (hasNewMail)
            {
                m_view.SetNewMailActive(true);
            }
            else
            {
                m_view.SetNewMailActive(false);

                if (!ModuleManager.Instance.IsModuleOpen("Email"))
                {
                    GetNewMail();

                    m_getNewMailRoutine = GetNewMail(_emailUpdateInterval);
                    StartCoroutine(m_getNewMailRoutine);
                }
            }
        }

        /// <summary>
        /// Handles email.close. Flagged mail keeps the badge on without polling; otherwise the
        /// badge is cleared and a fresh polling coroutine replaces any old one.
        /// </summary>
        private void OnMailModuleClose(Bundle bundle)
        {
            var hasNewMail = CacheManager.GetData<bool>("HasNewMail");
            if (hasNewMail)
            {
                m_view.SetNewMailActive(true);
            }
            else
            {
                m_view.SetNewMailActive(false);

                if (m_getNewMailRoutine != null)
                {
                    StopCoroutine(m_getNewMailRoutine);
                    m_getNewMailRoutine = null;
                }

                m_getNewMailRoutine = GetNewMail(_emailUpdateInterval);
                StartCoroutine(m_getNewMailRoutine);
            }
        }

        private IEnumerator CheckMessageActive()
        {
            // Both dots start hidden on every open, and the first check waits one second.
            m_view.SetNewFarmActive(false);
            m_view.SetNewRanchActive(false);
            yield return new WaitForSeconds(1f);

            // 每5秒轮询一次检查小黄点状态
            // 如果农场有消息，不检查，下次进入大厅时再刷新
            while (_checkMessageActiveRoutine != null)
            {
                var hasFarmMessage = false;
                var needCheckFarmNext = false;
                // A planted plot (CropNo above 0) in FarmTool state 3 lights the farm dot; any
                // other planted plot, or no cached farmlands yet, asks for another round.
                var farmlands = CacheManager.GetData<List<FarmLand>>("Farmlands");
                if (farmlands != null)
                {
                    for (int i = 0; i < farmlands.Count; i++)
                    {
                        var farmland = farmlands[i];
                        if (farmland.CropNo > 0)
                        {
                            int state = FarmTool.GetState(farmland);
                            if (state == 3)
                            {
                                hasFarmMessage = true;
                            }
                            else
                            {
                                needCheckFarmNext = true;
                            }
                        }
                    }
                }
                else
                {
                    needCheckFarmNext = true;
                }
                // Once the dot is lit, the farm needs no further checks, even if other plots are
                // still growing.
                if (hasFarmMessage)
                {
                    needCheckFarmNext = false;
                    m_view.SetNewFarmActive(true);
                }

                var hasRanchMessage = false;
                var needCheckRanchNext = false;
                var liveStocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");
                if (liveStocks != null)
                {
                    // Local time in ticks plus FarmHttp.deltaNetTime; each animal's EndTime is
                    // compared against this sum, not the raw device clock.
                    long deltaJoke = DateTime.Now.Ticks + FarmHttp.deltaNetTime;
                    for (int i = 0; i < liveStocks.Count; i++)
                    {
                        var liveStock = liveStocks[i];
                        // Only animals with AnimalState 0 are checked. One past its EndTime or
                        // already at its full Weight lights the dot, and one still growing asks
                        // for another round.
                        if (liveStock.AnimalState == 0)
                        {
                            if ((deltaJoke > liveStock.EndTime.Ticks)
                                || (liveStock.NowWeight == liveStock.Weight))
                            {
                                hasRanchMessage = true;
                            }
                            else
                            {
                                needCheckRanchNext = true;
                            }
                        }
                    }
                }
                else
                {
                    needCheckRanchNext = true;
                }
                if (hasRanchMessage)
                {
                    needCheckRanchNext = false;
                    m_view.SetNewRanchActive(true);
                }

                // The loop ends and clears its field only when neither side needs a recheck. For
                // example, a lit farm dot with no cached LiveStocks keeps polling every five
                // seconds for the ranch.
                if (!needCheckFarmNext && !needCheckRanchNext)
                {
                    _checkMessageActiveRoutine = null;
                    yield break;
                }

                yield return new WaitForSeconds(5f);
            }
        }

        /// <summary>
        /// Mirrors OnOpen: it removes the four registrations, stops both coroutines and closes
        /// HallInfo, which every OnOpen path opened.
        /// </summary>
        public override void OnClose(Bundle bundle)
        {
            EventManager.UnRegister("change.hasNewMail", OnNewMailChange);
            EventManager.UnRegister("email.close", OnMailModuleClose);
            EventManager.UnRegister("change.itemShop", OnItemShopChange);
            EventManager.UnRegister("update.playerMissionMessage", UpdatePlayerMissionMessage);

            if (m_getNewMailRoutine != null)
            {
                StopCoroutine(m_getNewMailRoutine);
                m_getNewMailRoutine = null;
            }

            m_view.Hide();

            Module.CloseModule("HallInfo");

            if (_checkMessageActiveRoutine != null)
            {
                StopCoroutine(_checkMessageActiveRoutine);
                _checkMessageActiveRoutine = null;
            }
        }

        #region 处理任务栏

        /// <summary>
        /// Makes sure a MissionInfo exists in the cache, then either fills it from the server or
        /// reuses it to set the mission reward badge.
        /// </summary>
        private void InitMission()
        {
            var mission = CacheManager.GetData<MissionInfo>();
            if (mission == null)
            {
                mission = new MissionInfo();
                CacheManager.SetData<MissionInfo>(mission);
            }
            // Daily tasks are fetched only when the cached MissionInfo has none; otherwise the
            // cached willComplete alone drives the badge.
            if (mission.missionDatas.Count == 0)
            {
                var taskDailyReq = new TaskDailyReq
                {
                    Type = 0
                };
                FarmHttp.PostData<TaskDailyResp>(FarmUrl.TaskDaily, taskDailyReq, (err, taskDailyResp) =>
                {
					if (err != null)
					{
                        LogTool.Debug(err);
						return;
					}
                    if (taskDailyResp.ErrorCode == ErrorCode.Success)
                    {
                        mission.missionDatas.Clear();
                        mission.missionDate = DateTime.Now;
                        //获取刷新任务需要的红钻所剩次数
                        mission.RefshTaskMoney = taskDailyResp.RefshTaskMoney;
                        // PlayerQuests and Quests are paired by index, so the reply must list them
                        // in the same order and Quests must be at least as long. When several
                        // tasks are Completed, the last one becomes willComplete.
                        for (int i = 0; i < taskDailyResp.PlayerQuests.Count; i++)
                        {
                            var missionData = new MissionData();
                            missionData.playerQuest = taskDailyResp.PlayerQuests[i];
                            missionData.quest = taskDailyResp.Quests[i];
                            mission.missionDatas.Add(missionData);
                            if (missionData.playerQuest.State == (int)MissionState.Completed)
                            {
                                mission.willComplete = missionData;
                            }
                        }
                        m_view.SetMissionReward(mission.willComplete == null ? false : true);

                    }
                    else
                    {
                        FarmHttp.ShowError(taskDailyResp);
                    }
                }, m_view, false);
            }
            else
            {
                // While the boat is in action, the badge is left as it is.
                var boatData = CacheManager.GetData<BoatData>();
                if (boatData != null && boatData.isAction)
                { }
                else
                {
                    m_view.SetMissionReward(mission.willComplete == null ? false : true);
                }
            }
        }

        public void OnMissionItemDone()
        {
            var mission = CacheManager.GetData<MissionInfo>();
            // willComplete is copied now, so the reply callback still has the task after
            // OnMissionClick clears the cached field right after this call.
            var missionData = mission.willComplete;

            var req = new CompleteTaskDailyReq
            {
                QuestID = missionData.playerQuest.QuestID
            };
            FarmHttp.PostData<CompleteTaskDailyResp>(FarmUrl.CompleteTaskDaily, req, (err, taskDailyResp) =>
            {
                if (err != null)
                {
                    LogTool.Debug(err);
                    return;
                }
                if (taskDailyResp.ErrorCode == ErrorCode.Success)
                {
                    // State 2 is written locally so the cached task reflects the claim without a
                    // refetch.
                    missionData.playerQuest.State = 2;
                    mission.willComplete = null;
                    m_view.SetMissionReward(false);
                    var player = CacheManager.GetData<Player>();
                    // Every reward goes to PlayerInfo.AddItem. Items with ItemFrom 4 also touch
                    // the Player: ItemID 1 adds to Coin and posts change.coin, ItemID 2 adds to
                    // Gold and posts change.redStone, and ItemIDs 4 and 5 skip to the next item.
                    for (int i = 0; i < missionData.quest.RewardItems.Count; i++)
                    {
                        var item = missionData.quest.RewardItems[i];
                        PlayerInfo.AddItem(item);
                        if (item.ItemFrom == 4 && item.ItemID == 1)
                        {
                            player.Coin += item.ItemCount;
                            EventManager.Post("change.coin");
                        }
                        else if (item.ItemFrom == 4 && item.ItemID == 4)
                        {
                            continue;
                        }
                        else if (item.ItemFrom == 4 && item.ItemID == 5)
                        {
                            continue;
                        }
                        else if (item.ItemFrom == 4 && item.ItemID == 2)
                        {
                            player.Gold += item.ItemCount;
                            EventManager.Post("change.redStone");
                        }
                    }
                    var rewardBundle = new Bundle();
                    rewardBundle.ObjectValue = missionData.quest.RewardItems;
                    Module.OpenModule("Reward", rewardBundle);
                }
                else
                {
                    FarmHttp.ShowError(taskDailyResp);
                }
            }, m_view, true);
        }

        #endregion

        #region 处理电商

        /// <summary>
        /// Handles change.itemShop by running the boat animation toward showing or hiding the shop,
        /// depending on whether the cached businessman has any game items. The bundle's callback
        /// goes along, and it is null when no bundle was posted.
        /// </summary>
        private void OnItemShopChange(Bundle bundle)
        {
            var businessmanBase = CacheManager.GetData<BusinessmanBase>();
            var callback = bundle?.Callback;
            if (businessmanBase != null && businessmanBase.GameItems != null && businessmanBase.GameItems.Count > 0)
            {
                m_view.DoBoatAction(true, callback);
            }
            else
            {
                m_view.DoBoatAction(false, callback);
            }
        }

        #endregion

        /// <summary>
        /// Entry needs the level to reach FightVipLimit or VIPExp above zero. With a limit of 10,
        /// level 8 and VIPExp 0 gets the dialog, while level 8 with VIPExp 1 enters. The config
        /// entry must exist and parse as an integer.
        /// </summary>
        public void OnColosseumClick()
        {
            var gameParamConfig = CacheManager.GetData<GameParamConfig>();
            var player = CacheManager.GetData<Player>();

            var gameParamItem = gameParamConfig.data.Find(x => x.ParamName == "FightVipLimit");
            var vipLimitStr = gameParamItem.ParamValue;
            var vipLimit = int.Parse(vipLimitStr);
            if (player.Level < vipLimit && player.VIPExp <= 0)
            {
                var dialog = new Bundle();
                dialog.StringValue = $"等级到达{vipLimit}级或Vip经验到达1后开放";
                EventManager.Post("Dialog", dialog);
                return;
            }


            Module.CloseModule("Hall");
            Module.OpenModule("Colosseum");
        }

        public void OnPlayerMissionClick()
        {
            Module.OpenModule("PlayerMission");
        }

        /// <summary>
        /// A missing AdventureSwitch entry is treated the same as a closed switch; otherwise the
        /// hall closes before Island opens with hall as the bundle string.
        /// </summary>
        public void OnIslandClick()
        {
            var gameParamConfig = CacheManager.GetData<GameParamConfig>();
            var gameParamItem = gameParamConfig.data.Find(x => x.ParamName == "AdventureSwitch");
            // 冒险岛开关 0:关闭 1:打开
            if (gameParamItem == null || gameParamItem.ParamValue == "0")
            {
                var dialog = new Bundle();
                dialog.StringValue = "冒险岛维护中！";
                EventManager.Post("Dialog", dialog);
                return;
            }

            Module.CloseModule("Hall");

            var bundle = new Bundle();
            bundle.StringValue = "hall";
            Module.OpenModule("Island", bundle);
        }

        public void OnPastureClick()
        {
            Module.CloseModule("Hall");
            Module.OpenModule("Ranch");
        }

        /// <summary>
        /// If the login guide is showing, the farm node is restored and Guide is closed before
        /// leaving; clearing the flag makes this happen only once.
        /// </summary>
        public void OnFarmClick()
        {
            if (_isGuidingFarm)
            {
                _isGuidingFarm = false;
                m_view.RevertFarmNode();
                Module.CloseModule("Guide");
            }

            Module.CloseModule("Hall");
            Module.OpenModule("Farm");
        }

        public void OnSignClick()
        {
            Module.OpenModule("Sign");
        }

        public void OnGoodsClick()
        {
            Module.OpenModule("Goods");
        }

        /// <summary>
        /// Tapping the mission bar does nothing while the boat is in action. With a completed task
        /// pending, it claims that reward instead of opening the task list.
        /// </summary>
        public void OnMissionClick()
        {
            var boatData = CacheManager.GetData<BoatData>();
            if (boatData != null && boatData.isAction)
            {
                return;
            }
            var mission = CacheManager.GetData<MissionInfo>();
            if (mission.willComplete != null)
            {
                OnMissionItemDone();
                // Cleared right after the request is sent, so a second tap opens the list instead
                // of claiming again; the request itself uses the copy taken inside
                // OnMissionItemDone.
                mission.willComplete = null;
                return;
            }
            Module.OpenModule("Mission");
        }

        public void OnShopManClick()
        {
            Module.OpenModule("ItemShop");
        }

        public void OnAuctionClick()
        {
            Module.OpenModule("Auction");
        }

        public void OnEmailClick()
        {
            Module.OpenModule("Email");
        }

        public void OnIntrodutionClick()
        {
            Module.OpenModule("Introdution");
        }
    }
}
