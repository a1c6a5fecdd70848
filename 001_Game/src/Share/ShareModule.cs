/*
 * Runs the invite-friends screen as a module and acts as its ShareView's presenter. On load it
 * builds the view and ten invite entries, each pairing a random name from the built-in pool with a
 * random one of quests 301 to 305 and that quest's target and first reward. Each open requests the
 * player's share-quest progress from the server, then fills the invite list, the invited count and
 * five reward slots from the response. Invite shares a link carrying the player's id over WeChat,
 * and claiming a slot completes its quest and credits the rewards.
 */
using System;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Framework.Native.WeChat;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;

namespace Game.Share
{
    public class ShareModule : Module,ISharePresenter
    {
        private ShareView _view;

        /// <summary>
        /// Filled once in OnLoad and shown unchanged on every open.
        /// </summary>
        private List<InviteData> _inviteData;
        /// <summary>
        /// Name pool for InitInviteData. It must hold at least ten entries, since ten distinct
        /// indexes are drawn from it.
        /// </summary>
        private List<string> _randomNames;

        public ShareModule()
        {
            _inviteData = new List<InviteData>();

            _randomNames = new List<string>()
            {
                "农场玩家001", "农场玩家002", "农场玩家003", "农场玩家004", "农场玩家005", "农场玩家006", "农场玩家007", "农场玩家008", "农场玩家009", "农场玩家010",
                "农场玩家011", "农场玩家012", "农场玩家013", "农场玩家014", "农场玩家015", "农场玩家016", "农场玩家017", "农场玩家018", "农场玩家019", "农场玩家020",
                "农场玩家021", "农场玩家022", "农场玩家023", "农场玩家024", "农场玩家025", "农场玩家026", "农场玩家027", "农场玩家028", "农场玩家029", "农场玩家030",
                "农场玩家031", "农场玩家032", "农场玩家033", "农场玩家034", "农场玩家035",
                "农场玩家036", "农场玩家037", "农场玩家038", "农场玩家039", "农场玩家040", "农场玩家041", "农场玩家042", "农场玩家043", "农场玩家044", "农场玩家045",
                "农场玩家046", "农场玩家047", "农场玩家048", "农场玩家049", "农场玩家050",
                "农场玩家051", "农场玩家052", "农场玩家053", "农场玩家054", "农场玩家055", "农场玩家056", "农场玩家057", "农场玩家058", "农场玩家059",
                "农场玩家060", "农场玩家061", "农场玩家062", "农场玩家063", "农场玩家064", "农场玩家065", "农场玩家066", "农场玩家067",
                "农场玩家068", "农场玩家069", "农场玩家070", "农场玩家071", "农场玩家072", "农场玩家073", "农场玩家074", "农场玩家075", "农场玩家076", "农场玩家077", "农场玩家078", "农场玩家079",
                "农场玩家080", "农场玩家081", "农场玩家082",
                "农场玩家083", "农场玩家084", "农场玩家085", "农场玩家086", "农场玩家087", "农场玩家088", "农场玩家089", "农场玩家090", "农场玩家091", "农场玩家092",
                "农场玩家093", "农场玩家094", "农场玩家095", "农场玩家096", "农场玩家097",
                "农场玩家098", "农场玩家099", "农场玩家100", "农场玩家101", "农场玩家102", "农场玩家103", "农场玩家104", "农场玩家105", "农场玩家106", "农场玩家107", "农场玩家108",
                "农场玩家109", "农场玩家110", "农场玩家111", "农场玩家112",
                "农场玩家113", "农场玩家114", "农场玩家115", "农场玩家116", "农场玩家117", "农场玩家118", "农场玩家119", "农场玩家120", "农场玩家121", "农场玩家122", "农场玩家123",
                "农场玩家124", "农场玩家125", "农场玩家126", "农场玩家127", "农场玩家128",
                "农场玩家129", "农场玩家130", "农场玩家131", "农场玩家132"
            };
        }

        public override void OnLoad(Bundle bundle)
        {
            RectTransform viewT = Manager<ViewManager>.Instance.LoadViewEntity("ShareView");
            _view = new ShareView(viewT);
            _view.BindPresenter(this);

            // Runs once per load, so the generated entries stay the same across opens until the
            // module is unloaded and loaded again.
            InitInviteData();
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("ShareView");
        }

        public override void OnOpen(Bundle bundle)
        {
            _view.Show(AnimationShowType.TranslateFromBottomToTop, 0.35f, Ease.OutBack);

            ListShareAchieveReq listShareAchieveReq = new ListShareAchieveReq();
            // The view is filled only inside this callback. On a transport error it returns before
            // anything is set, so the slots keep whatever they showed before.
            FarmHttp.PostData<ListShareAchieveResp>(FarmUrl.ListShareAchieve, listShareAchieveReq, (err, listShareAchieveResp) =>
            {
                if (err != null)
                {
                    return;
                }

                // The invite list is shown whenever the request returns without a transport error,
                // even when the server reports a failure code.
                _view.SetInviteData(_inviteData);

                if (listShareAchieveResp.ErrorCode == ErrorCode.Success)
                {
                    _view.SetInviteCount(listShareAchieveResp.CurrentValue);

                    MissionConfig missionConfig = CacheManager.GetData<MissionConfig>();

                    int index = 0;
                    // index is the slot of the first quest the server lists, and slots before it
                    // are drawn as claimed (state 2). A first QuestID of 303 gives index 2: slots
                    // 0 and 1 show claimed, and slots 2 to 4 start at state 0. A null or empty
                    // list gives 6, which marks all five slots claimed.
                    if (listShareAchieveResp.List != null && listShareAchieveResp.List.Count > 0)
                    {
                        index = listShareAchieveResp.List[0].QuestID - 301;
                    }
                    else
                    {
                        index = 6;
                    }

                    // Slot i always maps to quest 301 + i, the same mapping OnRewardClick
                    // reverses. This pass sets the target, reward count and icon for all five
                    // slots.
                    for (int i = 0; i < 5; i++)
                    {
                        int thisI = i;
                       
                        int questId = 301 + thisI;
                        MissionItem missionItem = missionConfig.data.Find(x =>
                        {
                            return x.QuestID == questId;
                        });
                       
                        // Only the first reward item's count and icon are displayed.
                        Game.Common.FarmConfigData.Item config = missionItem.RewardItems[0];
                        
                        int state = i < index ? 2 : 0;
                        _view.SetRewardItem(thisI, state, missionItem.TargetValue,config.ItemCount);
                        
                        string spPath = IconUtil.GetItemIconPath(config.ItemFrom,config.ItemID);
                        Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(spPath);
                        _view.SetRewardItemSprite(thisI,sprite);
                    }

                    // The second pass overwrites the default states with each listed quest's own
                    // state. For example, a listed quest at state 1 becomes claimable.
                    if (listShareAchieveResp.List != null && listShareAchieveResp.List.Count > 0)
                    {
                        for (int i = 0; i < listShareAchieveResp.List.Count; i++)
                        {
                            PlayerQuest quest = listShareAchieveResp.List[i];
                            
                            int inx = quest.QuestID - 301;
                            MissionItem missionItem = missionConfig.data.Find(x =>
                            {
                                return x.QuestID == quest.QuestID;
                            });
                            
                            Game.Common.FarmConfigData.Item config = missionItem.RewardItems[0];
                            
                            // Only the state here differs from the first pass; target and reward
                            // count come from the same config entry.
                            _view.SetRewardItem(inx, quest.State, missionItem.TargetValue,config.ItemCount);
                        }
                    }
                }
                else
                {
                    FarmHttp.ShowError(listShareAchieveResp); 
                }
            },_view);
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
        }

        private void InitInviteData()
        {
            // Ten entries are generated. A repeated name is avoided by redrawing until an unused
            // index comes up.
            int randomCount = 10;
            List<int> randomIndex = new List<int>();

            MissionConfig missionConfig = CacheManager.GetData<MissionConfig>();

            for (int i = 0; i < randomCount; i++)
            {
                // Scales a random value onto the pool. With 132 names, a value of 0.5 gives index
                // 66.
                int index = Mathf.FloorToInt(UnityEngine.Random.value * _randomNames.Count);
                while (randomIndex.Contains(index))
                {
                    index = Mathf.FloorToInt(UnityEngine.Random.value * _randomNames.Count);
                }

                randomIndex.Add(index);

                InviteData item = new InviteData();
                item.name = _randomNames[index];
                // Picks one of five quest ids. A value of 0.43 gives floor(2.15) = 2, so quest
                // 303.
                int questId = Mathf.FloorToInt(UnityEngine.Random.value * 5) + 301;
                MissionItem missionItem = missionConfig.data.Find(x =>
                {
                    return x.QuestID == questId;
                });
                Game.Common.FarmConfigData.Item rewardConfig = missionItem.RewardItems[0];
                // The entry shows that quest's target and the count and item name of its first
                // reward.
                item.inviteCount = missionItem.TargetValue;
                item.rewardCount = rewardConfig.ItemCount;
                item.rewardName = FarmTool.GetItemName(rewardConfig.ItemFrom, rewardConfig.ItemID);
                _inviteData.Add(item);
            }
        }

        public void OnCloseClick()
        {
            // As in Setting, the module is closed by name only after the hide animation finishes.
            _view.Hide(AnimationHideType.TranslateFromTopToBottom, 0.35f, Ease.InBack, 0, () =>
            {
                Module.CloseModule("Share");
            });
        }

        public void OnInviteClick()
        {
            string title = "【新阳光农场】";
            
            Player player = CacheManager.GetData<Player>();
            // The player's id is appended as the referee query value of the shared link.
            string url = "https://login.farm-invite.example:1443/wxgz/share?referee="+ player.PlayerID;
            string content = "体验最真实的田园生活！种植、收获、生产，饲养可爱的宠物来照料你的牧场,宠物还可以参加斗兽节比赛获取红包奖励哦!";
            WeChatMgr.Instance.ShareUrl(title,url, content, 0);
        }

        public void OnRewardClick(int index)
        {
            // Converts the slot index back to its quest id, the inverse of the offset used in
            // OnOpen; slot 2 requests quest 303.
            int questId = 301 + index;
            CompleteQuestReq completeQuestReq = new CompleteQuestReq
            {
                QuestID = questId
            };
            FarmHttp.PostData<CompleteQuestResp>(FarmUrl.CompleteQuest, completeQuestReq, (err, completeQuestResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (completeQuestResp.ErrorCode == ErrorCode.Success)
                {
                    MissionConfig missionConfig = CacheManager.GetData<MissionConfig>();
                    MissionItem missionItem = missionConfig.data.Find(x =>
                    {
                        return x.QuestID == questId;
                    });
                    // Rewards are credited locally only after the server reports success, using
                    // the config's full reward list rather than just the first item shown.
                    PlayerInfo.AddItems(missionItem.RewardItems);

                    Bundle toast = new Bundle();
                    toast.StringValue = "领取成功，奖励已发至仓库！";
                    // The toast is requested through the event system with its text in the
                    // bundle's StringValue.
                    EventManager.Post("Toast", toast);

                    // Marks the slot claimed, which hides its reward node and disables its button
                    // so it cannot be claimed again.
                    _view.UpdateRewardItemState(index, 2);
                }
                else
                {
                    FarmHttp.ShowError(completeQuestResp); 
                }
            },_view);
        }

    }
}
