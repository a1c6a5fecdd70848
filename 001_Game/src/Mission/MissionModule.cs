/*
 * Drives the daily mission popup: loading and unloading its view, opening it with a fetch of
 * today's quests, and handling refresh, accept and deliver actions sent back by the view through
 * IMissionPresenter. Each action posts a request through FarmHttp and, when it succeeds, rebuilds
 * or edits the shared _missionDatas list and pushes the whole list back to the view. _view exists
 * only after OnLoad, so OnLoad must run before OnOpen or any presenter callback. Coin balance,
 * delivered quest and merchant data are written to CacheManager-held objects, and other listeners
 * are told through EventManager posts.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmData;
using Game.Common.FarmConfigData;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Game.Mission
{
    public class MissionModule : Module, IMissionPresenter
    {
        private bool isDelivering = false;

        private MissionView _view;
        /// <summary>
        /// Each entry pairs a player quest with the quest at the same index in the last response;
        /// the view's item indices refer to positions in this list.
        /// </summary>
        List<MissionData> _missionDatas = new List<MissionData>();
        /// <summary>
        /// Cost of the next refresh, taken from the latest TaskDaily response; it stays 0 until the
        /// first response arrives.
        /// </summary>
        int _refreshCost = 0;

        public MissionModule()
        {
        }

        public override void OnLoad(Bundle bundle)
        {
            RectTransform rect = Manager<ViewManager>.Instance.LoadViewEntity("MissionView");
            _view = new MissionView(rect);
            _view.BindPresenter(this);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("MissionView");
        }

        public override void OnOpen(Bundle bundle)
        {
            _view.Show(AnimationShowType.Grow, 0.35f, DG.Tweening.Ease.OutBack, 0f);
            // Type 0 only reads the current quests, while OnMissionRefresh sends Type 1 to request
            // new ones.
            TaskDailyReq taskDailyReq = new TaskDailyReq();
            taskDailyReq.Type = 0;
            FarmHttp.PostData<TaskDailyResp>(FarmUrl.TaskDaily, taskDailyReq, (string err, TaskDailyResp taskDailyResp) =>
            {
                // On a transport error the old list and cost are left as they were, and nothing is
                // shown here.
                if (err != null)
                {
                    return;
                }
                if (taskDailyResp.ErrorCode == ErrorCode.Success)
                {
                    _missionDatas.Clear();
                    // Quests is read by the same index as PlayerQuests, so the response must carry
                    // at least as many quests as player quests or the indexer throws.
                    for (int i = 0; i < taskDailyResp.PlayerQuests.Count; i++)
                    {
                        MissionData missionData = new MissionData();
                        missionData.playerQuest = taskDailyResp.PlayerQuests[i];
                        missionData.quest = taskDailyResp.Quests[i];
                        _missionDatas.Add(missionData);
                    }

                    _view.SetLisItem(_missionDatas);
                    _refreshCost = taskDailyResp.RefshTaskMoney;
                    _view.SetRefreshCost(taskDailyResp.RefshTaskMoney);
                }
                else
                {
                    FarmHttp.ShowError(taskDailyResp);
                }
            },
            _view, true);
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
        }

        public void OnCloseClick() // IMissionPresenter
        {
            // Closing the module is passed as the hide callback, so it runs only after the sink
            // animation ends.
            Action action = () =>
            {
                CloseModule("Mission", null);
            };

            _view.Hide(AnimationHideType.Sink, 0.35f, DG.Tweening.Ease.InBack, 0f,action);
        }

        public void OnMissionRefresh()
        {
            Player player = CacheManager.GetData<Player>();

            // A local coin check: the request is never sent when the cached balance is below the
            // current cost.
            if (player.Coin < _refreshCost)
            {
                Bundle toastBundle = new Bundle();
                toastBundle.StringValue = string.Format("刷新失败,需要{0}阳光币！", _refreshCost);
                EventManager.Post("Toast", toastBundle);
                return;
            }

            // If any quest has State 1, all the state checks below are skipped and the refresh
            // request goes out.
            bool haveReceived = false;
            for (int i = 0; i < _missionDatas.Count; i++)
            {
                MissionData missionData = _missionDatas[i];
                if (missionData.playerQuest.State == 1)
                {
                    haveReceived = true;
                    break;
                }
            }

            if (!haveReceived)
            {
                bool haveNotReceive = false;
                for (int i = 0; i < _missionDatas.Count; i++)
                {
                    MissionData missionData = _missionDatas[i];
                    if (missionData.playerQuest.State == 0)
                    {
                        haveNotReceive = true;
                        break;
                    }
                }
                bool haveFinished = false;
                for (int i = 0; i < _missionDatas.Count; i++)
                {
                    MissionData missionData = _missionDatas[i];
                    if (missionData.playerQuest.State == 2)
                    {
                        haveFinished = true;
                        break;
                    }
                }

                // Finished quests with none in State 0 means there is nothing left to refresh, so
                // a toast is shown and no request is sent.
                if (haveFinished && !haveNotReceive)
                {
                    Bundle toastBundle = new Bundle();
                    toastBundle.StringValue = "今日任务已经全部完成！";
                    EventManager.Post("Toast", toastBundle);
                    return;
                }
                else if (!haveFinished && haveNotReceive || haveNotReceive && haveFinished)
                {
                    Bundle toastBundle = new Bundle();
                    toastBundle.StringValue = "任务已接满，请先完成任务！";
                    EventManager.Post("Toast", toastBundle);
                    return;
                }
            }

            TaskDailyReq taskDailyReq = new TaskDailyReq();
            taskDailyReq.Type = 1;
            FarmHttp.PostData<TaskDailyResp>(FarmUrl.TaskDaily, taskDailyReq, (string err, TaskDailyResp taskDailyResp) =>
            {
                if (err != null)
                {
                    return;
                }
                if (taskDailyResp.ErrorCode == ErrorCode.Success)
                {
                    _missionDatas.Clear();
                    for (int i = 0; i < taskDailyResp.PlayerQuests.Count; i++)
                    {
                        MissionData missionData = new MissionData();
                        missionData.playerQuest = taskDailyResp.PlayerQuests[i];
                        missionData.quest = taskDailyResp.Quests[i];
                        _missionDatas.Add(missionData);
                    }

                    _view.SetLisItem(_missionDatas);

                    _refreshCost = taskDailyResp.RefshTaskMoney;
                    _view.SetRefreshCost(taskDailyResp.RefshTaskMoney);

                    // The coin is taken off the cached Player only after the server reports
                    // success, and it uses _refreshCost, which at this point already holds the
                    // value from this response.
                    player.Coin -= _refreshCost;
                    // Posted with no payload; listeners must read the new balance from the cache.
                    EventManager.Post("change.coin", null);
                }
                else
                {
                    FarmHttp.ShowError(taskDailyResp);
                }
            },
            _view, true);
        }

        public void OnMissionItemReceive(int index)
        {
            // missionData is captured by the callback, so the state change below edits this object
            // even if the list is rebuilt before the reply arrives.
            MissionData missionData = _missionDatas[index];
            ReciveTaskDailyReq req = new ReciveTaskDailyReq();
            req.QuestID = missionData.playerQuest.QuestID;
            FarmHttp.PostData<ReciveTaskDailyResp>(FarmUrl.ReciveTaskDaily, req, (string err, ReciveTaskDailyResp taskDailyResp) =>
            {
                if (err != null)
                {
                    return;
                }
                if (taskDailyResp.ErrorCode == ErrorCode.Success)
                {
                    // After a successful accept the quest is set to State 0, the state that blocks
                    // refresh above.
                    missionData.playerQuest.State = 0;

                    _view.SetLisItem(_missionDatas);
                }
                else
                {
                    FarmHttp.ShowError(taskDailyResp);
                }
            },
            _view, true);
        }

        public void OnMissionItemDeliver(int index)
        {
            MissionInfo missionInfo = CacheManager.GetData<MissionInfo>();
            MissionData missionData = _missionDatas[index];
            DeliverTaskDailyReq req = new DeliverTaskDailyReq();
            req.QuestID = missionData.playerQuest.QuestID;
            FarmHttp.PostData<DeliverTaskDailyResp>(FarmUrl.DeliverTaskDaily, req, (string err, DeliverTaskDailyResp taskDailyResp) =>
            {
                if (err != null)
                {
                    return;
                }
                if (taskDailyResp.ErrorCode == ErrorCode.Success)
                {
                    // Marks the quest as delivered and stores it on the cached MissionInfo as
                    // willComplete for code that reads it later.
                    missionData.playerQuest.State = 3;

                    missionInfo.willComplete = missionData;

                    // Only quests with this main quest ID have their condition items removed from
                    // the local player data; for others the cached items stay as they are.
                    if (missionData.quest.MainQuestID == 10001)
                    {
                        for (int i = 0; i < missionData.quest.ConditionItems.Count; i++)
                        {
                            Item item = missionData.quest.ConditionItems[i];
                            PlayerInfo.DelItemData(item.ItemFrom, item.ItemID, item.ItemCount);
                        }
                    }

                    _view.SetLisItem(_missionDatas);
                    // The merchant sent in the reply replaces the cached BusinessmanBase, and the
                    // change.itemShop post tells listeners, with boolValue set to true.
                    CacheManager.SetData<BusinessmanBase>(taskDailyResp.Businessman);
                    Bundle bundle = new Bundle();
                    bundle.boolValue = true; 
                    EventManager.Post("change.itemShop", bundle);
                    CloseModule("Mission", null);
                }
                else if (taskDailyResp.ErrorCode == 405 && taskDailyResp.Error != null)
                {
                    Bundle bundle = new Bundle();
                    // The dialog shows the text after the first comma: "x,need more" gives "need
                    // more". With no comma, IndexOf returns -1, so the whole message is shown.
                    bundle.StringValue = taskDailyResp.Error.Substring(taskDailyResp.Error.IndexOf(",") + 1);
                    bundle.stringDict["ok"] = "确定";
                    EventManager.Post("Dialog", bundle);
                }
                else
                {
                    FarmHttp.ShowError(taskDailyResp);
                }
            },
            _view, true);
        }
    }
}
