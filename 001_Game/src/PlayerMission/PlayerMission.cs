/*
 * Runs a mission screen where quests unlock by day number since the account was created, and
 * completed quests pay red-packet amounts that fill a tiered treasure bar. On open, Init reads the
 * comma-separated TreasureStage parameter and turns it into cumulative thresholds. It then asks
 * the server for the player's treasure quests, and only when that succeeds does it compute packet
 * states and the slider and show the view. DeliverMission and DeliverRedPack post to the server
 * and, on success, adjust _totalSum and the player's TreasureSum before recomputing the same
 * states. The view reaches back through IPlayerMissionPresent and the toggle callbacks. Paging
 * combines _togglePage with the selected toggle to index the filtered mission list.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.PlayerMission
{
    public class PlayerMission : Module, IPlayerMissionPresent
    {
        /// <summary>
        /// One state per treasure stage, indexed like _treasureStages and _allCombin. Init fills it
        /// with UnPack entries, and MathAllPackedState raises them to Packing or Packed.
        /// </summary>
        private List<RedPackState> _allRedPackState = new List<RedPackState>();
        private PlayerMissionView _view = null;
        /// <summary>
        /// The selected toggle within the current page; _nowToggleIndex + _togglePage indexes
        /// _allListInfo.
        /// </summary>
        private int _nowToggleIndex = 0;
        /// <summary>
        /// After Init this holds whole days since the creation date plus one, so the creation day
        /// itself counts as day 1.
        /// </summary>
        private int _creatDay = 0;//记录创号天数，用于解锁后续任务
        /// <summary>
        /// The paging offset of the seven-toggle strip, kept between 0 and 3 because the arrow
        /// handlers hide an arrow when the strip reaches either end.
        /// </summary>
        private int _togglePage = 0;
        private bool _canDeliver = false;
        //任务是否成功
        //0 初始状态 1任务成功 2成功领取任务
        private List<PlayerQuest> _playerQuest;
        private Player _player;
        /// <summary>
        /// Missions with MainQuestType 5 in config order. Toggle k on page p shows day p + k + 1
        /// and reads entry k + p, so entry n belongs to day n + 1.
        /// </summary>
        List<Game.Common.FarmConfigData.MissionItem> _allListInfo;
        /// <summary>
        /// Cumulative stage thresholds from GetAllCombine: stages 10,20,30,40,50 give
        /// 10,30,60,100,150.
        /// </summary>
        private List<int> _allCombin;
        /// <summary>
        /// The sum of rewards of quests in state 2. MathAllPackedState treats _totalSum minus
        /// _player.TreasureSum as the amount already claimed as red packets.
        /// </summary>
        private int _totalSum = 0;
        private int[] _treasureStages;//宝箱阶段

        /// <summary>
        /// Builds the view once per load and wires it to this presenter. SetPresent must run before
        /// any mission slot update, because those updates call back into the presenter.
        /// </summary>
        public override void OnLoad(Bundle bundle)
        {
            RectTransform rectTransform = Manager<ViewManager>.Instance.LoadViewEntity("PlayerMissionView");
            _view = new PlayerMissionView(rectTransform);
            _view.SetPresent(this);
            _view.OnToggleLeftClick = OnToggleLeftClick;
            _view.OnToggleRightClick = OnToggleRightClick;
            _view.SetToggleChangeMethod(OnToggleGroupChange);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("PlayerMissionView");
        }

        /// <summary>
        /// The view stays hidden until the server request in Init succeeds and calls Show.
        /// </summary>
        public override void OnOpen(Bundle bundle)
        {
            _view.Hide();
            Init();
        }

        public override void OnClose(Bundle bundle)
        {
            _view = null;
            _allListInfo = null;
            Manager<ViewManager>.Instance.UnloadViewEntity("PlayerMissionView");
            CloseModule("PlayerMission");
        }

        /// <summary>
        /// Posts the current quest list so listeners of update.playerMissionMessage can refresh;
        /// the list is null if the server request in Init never succeeded.
        /// </summary>
        public void CloseView()
        {
            Bundle bundle1 = new Bundle();
            bundle1.ObjectValue = _playerQuest;
            
            EventManager.Post("update.playerMissionMessage", bundle1);
        }

        /// <summary>
        /// Resets the counters and the view, parses the stages and derives thresholds before any
        /// server data arrives. Packet states and the slider are only computed in the request
        /// callback, once quest data exists.
        /// </summary>
        private void Init()
        {
            _view.Init();
            _view.SetToggleLeftActive(false);
            _view.SetToggleRightActive(true);
            _totalSum = 0;
            GameParamConfig paramConfig = CacheManager.GetData<GameParamConfig>();
            GameParamItem gameParamItem = paramConfig.data.Find(x => x.ParamName == "TreasureStage");
            // ParamValue must be a comma-separated list of integers; int.Parse throws on any other
            // token.
            string[] treasureStageStrs = gameParamItem.ParamValue.Split(',');
            _treasureStages = new int[treasureStageStrs.Length];
            for (int i = 0; i < _treasureStages.Length; i++)
            {
                int treasureStageInt = int.Parse(treasureStageStrs[i]);
                _treasureStages[i] = treasureStageInt;
            }

            for (int i = 0; i < _treasureStages.Length; i++)
            {
                _allRedPackState.Add(RedPackState.UnPack);
            }

            _view.SetRedPackValue(_treasureStages);
            _canDeliver = true;

            // GetAllCombine consumes its input list, so it gets a copy and _treasureStages stays
            // intact for labels and payouts.
            List<int> testList = new List<int>();
            for (int i = 0; i < _treasureStages.Length; i++)
            {
                testList.Add(_treasureStages[i]);
            }
            _allCombin = GetAllCombine(testList);
            _togglePage = 0;
            _nowToggleIndex = 0;
            _view.SetToggleIndex(0);
            _player = CacheManager.GetData<Player>();
            // Dropping the time of day makes the count change at midnight. Created yesterday at
            // 23:00 and opened today at 10:00 gives 1 day, stored as 2.
            DateTime createTime = DateTime.Parse(_player.CreateTime);
            DateTime creatDate = new DateTime(createTime.Year, createTime.Month, createTime.Day);
            TimeSpan timeSpan = DateTime.Now - creatDate;
            _creatDay = timeSpan.Days;
            // The += both stores the incremented day count in the field and passes it to the view.
            _view.UpdateAllToggleItem(_togglePage, _creatDay += 1);
            MissionConfig missionConfig = CacheManager.GetData<MissionConfig>();
            _allListInfo = missionConfig.data.FindAll(x => x.MainQuestType == 5);

            ListTreasureAchieveReq listTreasureAchieveReq = new ListTreasureAchieveReq();
            FarmHttp.PostData<ListNormalAchieveResp>(FarmUrl.ListTreasureAchieve, listTreasureAchieveReq, (string err, ListNormalAchieveResp listTreasureAchieveResp) =>
            {
                // A transport error returns silently and leaves the view hidden.
                if (err != null) { return; }
                if (listTreasureAchieveResp.ErrorCode == ErrorCode.Success)
                {
                    // Quests in state 2 have had their reward paid, and the RewardItems[0] counts
                    // of these quests make up _totalSum. Each such quest must appear in
                    // _allListInfo, or the Find result is null.
                    List<PlayerQuest> successInfo = listTreasureAchieveResp.List.FindAll(x => x.State == 2);

                    for (int i = 0; i < successInfo.Count; i++)
                    {
                        _totalSum += _allListInfo.Find(x => x.QuestID == successInfo[i].QuestID).RewardItems[0].ItemCount;
                    }

                    _playerQuest = listTreasureAchieveResp.List;
                    // Selecting toggle 0 fills both mission slots, which look quests up through
                    // GetQuest, so _playerQuest has to be stored first.
                    OnToggleGroupChange(0);
                    MathAllPackedState();
                    _view.UpdateSlider(MathSliderValueAndRecordTotalSum(), false);
                    _view.SetRedPackState(_allRedPackState);
                    _view.Show();
                }
                else
                {
                    // A server-side failure shows the error and closes the module instead of
                    // showing the view.
                    FarmHttp.ShowError(listTreasureAchieveResp);
                    CloseModule("PlayerMission");
                }
            });
        }

        /// <summary>
        /// The first loop finds the last stage whose cumulative threshold _totalSum reaches, then
        /// marks it and every earlier stage Packing. With thresholds 10,30,60,100,150 and _totalSum
        /// 45 it stops at index 2, falls back to 1, and marks stages 0 and 1. Below the first
        /// threshold the index becomes -1 and nothing is marked.
        /// </summary>
        private void MathAllPackedState()
        {
            int totalSum = _totalSum;
            int preRedPackIndex = 0;
            for (int i = 0; i < _treasureStages.Length; i++)
            {
                preRedPackIndex = i;
                if (totalSum - _allCombin[preRedPackIndex] < 0)
                {
                    preRedPackIndex -= 1;
                    break;
                }
            }
            for (int i = 0; i < preRedPackIndex + 1; i++)
            {
                _allRedPackState[i] = RedPackState.Packing;
            }
            // Equal sums mean nothing has been claimed yet, so no stage is turned Packed.
            if (_player.TreasureSum == _totalSum)
            {
                return;
            }
            // The claimed amount, _totalSum - TreasureSum, is matched against the thresholds. With
            // TreasureSum 15 and _totalSum 45 it is 30, index 1, so stages 0 and 1 become Packed.
            // Without a match the index runs to the end and every stage becomes Packed. Entries
            // outside the marked ranges keep their earlier state.
            int treasureSumIndex = 0;
            for (int i = 0; i < _allCombin.Count; i++)
            {
                if (totalSum - _player.TreasureSum == _allCombin[treasureSumIndex])
                {
                    break;
                }
                treasureSumIndex++;
            }
            for (int i = 0; i < treasureSumIndex + 1 && i < _allRedPackState.Count; i++)
            {
                _allRedPackState[i] = RedPackState.Packed;
            }
        }
        /// <summary>
        /// Maps _totalSum onto the slider, where stage i sits at 0.2 * (i + 1). The loop leaves
        /// index at the last reached stage, at -1 when the first threshold is not reached, or at -2
        /// when _totalSum equals the final threshold. With thresholds 10,30,60,100,150 and 45 the
        /// index is 1 and the result is 0.4 + (45-30)/(60-30)*0.2 = 0.5.
        /// </summary>
        private float MathSliderValueAndRecordTotalSum()
        {
            if (_playerQuest == null || _playerQuest.Count == 0)
            {
                Debug.LogWarning("读取不到玩家完成数据");
                return 0;
            }
            // This local copy is only read; the field is not changed here.
            int _totalSum = this._totalSum;
            int index = 0;

            for (int i = 0; i < _allCombin.Count; i++)
            {
                if (_totalSum - _allCombin[i] < 0)
                {
                    index -= 1;
                    break;
                }
                else if (_totalSum == _allCombin[_allCombin.Count - 1])
                {
                    index = -2;
                    break;
                }
                index = i + 1;
            }
            float result = 0;
            if (index != -1 && index != -2)
            {
                result = 0.2f * (index + 1) + ((_totalSum - _allCombin[index]) / (float)(_allCombin[index + 1] - _allCombin[index])) * 0.2f;
            }
            // Progress below the first stage still shows a 0.05 sliver, while zero shows an empty
            // bar.
            if (index == -1 && _totalSum > 0)
            {
                result = 0.05f;
            }
            if (index == -2)
            {
                result = 1;
            }

            return result;
        }


        /// <summary>
        /// Claims a completed quest's reward. On success the quest becomes state 2 and its reward
        /// is added to both _totalSum and the unclaimed TreasureSum, so the claimed difference
        /// stays the same. New stages can turn Packing, and the slider animates to the new value.
        /// NetBusy is ignored without a message.
        /// </summary>
        public void DeliverMission(int questID)
        {
            CompleteQuestReq completeQuestReq = new CompleteQuestReq();
            completeQuestReq.QuestID = questID;

            FarmHttp.PostData<CompleteQuestResp>(FarmUrl.CompleteQuest, completeQuestReq, (string err, CompleteQuestResp completeResp) =>
            {
                if (err != null) { return; }
                if (completeResp.ErrorCode == ErrorCode.Success)
                {
                    _playerQuest.Find(x => x.QuestID == questID).State = 2;
                    // Refreshes the first mission slot from the selected entry, which is the one
                    // whose claim button sent this quest ID.
                    Game.Common.FarmConfigData.MissionItem item = _allListInfo[_nowToggleIndex + _togglePage];
                    _view.UpdateMission1Item(item);
                    int rewardSum = _allListInfo.Find(x => x.QuestID == questID).RewardItems[0].ItemCount;
                    _totalSum += rewardSum;
                    _player.TreasureSum += rewardSum;
                    MathAllPackedState();
                    _view.SetRedPackState(_allRedPackState);
                    _view.UpdateSlider(MathSliderValueAndRecordTotalSum(), true);
                }
                else if (completeResp.ErrorCode == ErrorCode.NetBusy) { return; }
                else
                {
                    FarmHttp.ShowError(completeResp);
                }
            });
        }

        /// <summary>
        /// Moving left from page 1 reaches page 0, the first page, so the left arrow hides. The
        /// strip then shows each day one toggle further right, and SetToggleGroupIndex(0) moves the
        /// selection one toggle right so the same day stays selected.
        /// </summary>
        public void OnToggleLeftClick()
        {
            if (_togglePage == 1)
            {
                _view.SetToggleLeftActive(false);
                _view.SetToggleRightActive(true);
            }
            else if (_togglePage == 3)
            {
                _view.SetToggleLeftActive(true);
                _view.SetToggleRightActive(true);
            }
            else
            {
                _view.SetToggleLeftActive(true);
                _view.SetToggleRightActive(true);
            }
            _view.UpdateAllToggleItem(--_togglePage, _creatDay);
            _view.SetToggleGroupIndex(0);

        }

        /// <summary>
        /// From page 2 the move reaches page 3, the last page, so the right arrow hides.
        /// SetToggleGroupIndex(1) moves the selection one toggle left to stay on the same day.
        /// </summary>
        public void OnToggleRightClick()
        {
            if (_togglePage == 2)
            {
                _view.SetToggleRightActive(false);
                _view.SetToggleLeftActive(true);
            }
            else if (_togglePage == 0)
            {
                _view.SetToggleLeftActive(true);
                _view.SetToggleRightActive(true);
            }
            else
            {
                _view.SetToggleLeftActive(true);
                _view.SetToggleRightActive(true);
            }
            _view.UpdateAllToggleItem(++_togglePage, _creatDay);
            _view.SetToggleGroupIndex(1);
        }

        /// <summary>
        /// The toggle index plus the page offset picks the list entry, and both slots show that
        /// entry: one as a planting task, one as a level goal. Only a null entry is caught here.
        /// </summary>
        public void OnToggleGroupChange(int index)
        {
            var item = _allListInfo[index + _togglePage];
            if (item == null)
            {
                Debug.LogError("读取配置失败");
                return;
            }
            _nowToggleIndex = index;
            _view.UpdateMission1Item(item);
            _view.UpdateMission2Item(item);
        }

        /// <summary>
        /// index is the day number taken from QuestID - 100000. With _creatDay 2, quest 100003 is
        /// locked and quest 100002 is not.
        /// </summary>
        public bool IsLock(int index)
        {
            return index > _creatDay;
        }

        public int GetPlayerLevel()
        {
            return _player.Level;
        }

        public PlayerQuest GetQuest(int questID)
        {
            return _playerQuest.Find(x => x.QuestID == questID);
        }

        /// <summary>
        /// Deducts claimed money from the unclaimed TreasureSum and writes the player back to the
        /// cache. MathAllPackedState then reads this as a larger claimed amount.
        /// </summary>
        private void ChangePlayer(int money)
        {
            _player.TreasureSum -= money;
            CacheManager.SetData<Player>(_player);
        }

        /// <summary>
        /// Turns stage amounts into running totals: it records the first element, merges it into
        /// the second, and recurses, so 10,20,30 gives 10,30,60. nums is consumed down to one
        /// element and must not be empty.
        /// </summary>
        List<int> GetAllCombine(List<int> nums, List<int> res = null)
        {
            if (res == null)
                res = new List<int>();
            res.Add(nums[0]);

            if (nums.Count == 1)
                return res;

            nums[0] = nums[0] + nums[1];
            nums.RemoveAt(1);
            res = GetAllCombine(nums, res);
            return res;
        }

        /********
        *** 多步骤解释 ***
        * 取首字母N，求出剩余的组合 *
        *将首字母N加到所有剩余组合的头部*
         * 重复N+1步骤 *
          *******/

        List<List<int>> GetCombinationList(List<int> elements, int m)
        {
            List<List<int>> resultList = new List<List<int>>();
            List<List<int>> tempList = null;
            List<int> temp = null;
            int tempFirst;
            List<int> elementsTemp = new List<int>(elements);
            int elementCount = 0;
            if (elements != null)
            {
                elementCount = elements.Count;
            }


            if (elementCount == m && m != 1)
            {
                resultList.Add(elementsTemp);
                return resultList;
            }

            if (m == 1)
            {
                foreach (var e in elementsTemp)
                {
                    temp = new List<int>();
                    temp.Add(e);
                    resultList.Add(temp);
                    temp = null;
                }

                return resultList;
            }

            for (int i = 0; i <= elementCount - m; i++)
            {
                tempFirst = elementsTemp[0];
                elementsTemp.RemoveAt(0);
                tempList = GetCombinationList(elementsTemp, m - 1);

                for (int j = 0; j < tempList.Count; j++)
                {
                    temp = new List<int>();
                    temp.Add(tempFirst);
                    temp.AddRange(tempList[j]);
                    resultList.Add(temp);
                    temp = null;
                }
            }

            return resultList;
        }


        /// <summary>
        /// _canDeliver blocks another cash-out while a request is still pending; every path that
        /// reaches the server result resets it.
        /// </summary>
        public void DeliverRedPack(int index)
        {
            // Checked and cleared before any work, so a second click while a request is pending
            // returns at once.
            if (!_canDeliver)
                return;
            _canDeliver = false;
            Player player = CacheManager.GetData<Player>();
            // With neither AlipayAccount nor Mobile set, the player is offered real-name
            // verification instead. The guard is released right away because no request is made.
            if (string.IsNullOrEmpty(player.AlipayAccount) && string.IsNullOrEmpty(player.Mobile))
            {
                Bundle bundle1 = new Bundle();
                bundle1.StringValue = "完成实名认证即可领取红包";
                bundle1.stringDict["ok"] = "实名认证";
                bundle1.callbackDict["ok"] = () =>
                {
                    _view.Hide();
                    OpenModule("RealConfirm");
                };
                bundle1.stringDict["cancel"] = "取消";
                bundle1.callbackDict["cancel"] = () => { };

                EventManager.Post("Dialog", bundle1);

                _canDeliver = true;
                return;
            }

            // The payout covers this packet plus every earlier packet still in Packing: with
            // stages 10,20,30 all Packing, index 2 pays 60.
            int money = _treasureStages[index];
            for (int i = 0; i < index; i++)
            {
                if (_allRedPackState[i] == RedPackState.Packing)
                {
                    money += _treasureStages[i];
                }
            }
            ReceiveTreasureReq receiveTreasureReq = new ReceiveTreasureReq();
            receiveTreasureReq.Money = money;
            FarmHttp.PostData<ReceiveTreasureResp>(FarmUrl.ReceiveTreasure, receiveTreasureReq, (string err, ReceiveTreasureResp receiveTreasureResp) =>
            {
                if (err != null) { _canDeliver = true; return; }
                if (receiveTreasureResp.ErrorCode == ErrorCode.Success)
                {
                    // TreasureSum is lowered first so MathAllPackedState sees the larger claimed
                    // amount and marks the paid stages Packed.
                    ChangePlayer(money);
                    {
                        MathAllPackedState();
                        _view.SetRedPackState(_allRedPackState);
                        _view.UpdateSlider(MathSliderValueAndRecordTotalSum(), false);

                        Bundle bundle = new Bundle();
                        bundle.StringValue = "领取成功";
                        EventManager.Post("Toast", bundle);
                    }
                }
                else if (receiveTreasureResp.ErrorCode == ErrorCode.NetBusy) { _canDeliver = true; return; }
                else
                {
                    FarmHttp.ShowError(receiveTreasureResp);
                }
                _canDeliver = true;
            });
        }
    }

}
