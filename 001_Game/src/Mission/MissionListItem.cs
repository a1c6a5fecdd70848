/*
 * Renders one mission row. OnBind looks up child nodes by fixed paths under "Content", including
 * exactly two item slots, and UpdateData then toggles and fills those nodes from a MissionData.
 * The quest state decides which of the receive button, the deliver button and the completed marker
 * is shown. MainQuestID picks one of three content panels, and the first reward item fills the
 * reward icon and count. OnBind must run before UpdateData, because every field UpdateData uses is
 * assigned there.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Game.Mission
{
    public class MissionListItem : UIListElement
    {
        /// <summary>
        /// These are public so the owning list or view can attach click listeners; both are
        /// assigned in OnBind.
        /// </summary>
        public Button btnDone;
        public Button btnReceive;
        private Transform _nodeCompleted;
        private Image _spriteReward;
        private Text _labelRewardCount;
        private Transform _nodeStateNew;
        private Transform _nodeStateUncomplete;

        private Transform _nodeBuy;
        private Transform _nodeRecharge;
        private Transform _nodeMission;
        private Text _labelMissionDescription;
        private Text _labelRechargeCount;

        /// <summary>
        /// These are parallel lists filled in OnBind with one entry per buy slot, so index i in
        /// each list refers to the same Item{i} node.
        /// </summary>
        private List<Text> _labelBuyCounts = new List<Text>();
        private List<Text> _labelBuyNames = new List<Text>();
        private List<Image> _spriteBuyIcons = new List<Image>();

        private MissionData _data;
        public void UpdateData(MissionData data)
        {
            _data = data;

            // Exactly one of the three state groups is shown: New shows the receive button,
            // Uncomplete shows the deliver button, and any other state value falls to the
            // completed branch.
            if (data.playerQuest.State == (int)MissionState.New)//新任务
            {
                btnReceive.transform.gameObject.SetActive(true);
                btnDone.transform.gameObject.SetActive(false);
                _nodeCompleted.gameObject.SetActive(false);
                _nodeStateNew.gameObject.SetActive(true);
                _nodeStateUncomplete.gameObject.SetActive(false);
            }
            else if (data.playerQuest.State==(int)MissionState.Uncomplete)//未完成
            {
                btnReceive.transform.gameObject.SetActive(false);
                btnDone.transform.gameObject.SetActive(true);
                _nodeCompleted.gameObject.SetActive(false);
                _nodeStateNew.gameObject.SetActive(false);
                _nodeStateUncomplete.gameObject.SetActive(true);
            }
            else//已完成
            {
                btnReceive.transform.gameObject.SetActive(false);
                btnDone.transform.gameObject.SetActive(false);
                _nodeCompleted.gameObject.SetActive(true);
                _nodeStateNew.gameObject.SetActive(false);
                _nodeStateUncomplete.gameObject.SetActive(false);
            }

            // The panels are exclusive too, and any MainQuestID other than 10001 and 10002 shows
            // the plain description panel.
            if (data.quest.MainQuestID == 10001)//物品收集
            {
                _nodeBuy.gameObject.SetActive(true);
                _nodeRecharge.gameObject.SetActive(false);
                _nodeMission.gameObject.SetActive(false);

                var crop = CacheManager.GetData<CropConfig>();
                // Runs once per bound slot (two), limited to the ConditionItems the quest lists;
                // extra conditions are not shown.
                int slotCount = Mathf.Min(_labelBuyCounts.Count, data.quest.ConditionItems.Count);
                for (int i = 0; i < slotCount; i++)
                { 
                    var itemCondition = data.quest.ConditionItems[i];
                    var item = PlayerInfo.GetItem(itemCondition.ItemFrom, itemCondition.ItemID);
                    // Only fruit and seed items get a name, looked up in the crop config by
                    // CropNo. Other kinds blank the label, because the slot may still hold text
                    // from a previous row.
                    if (itemCondition.ItemFrom == ItemFrom.Fruit || itemCondition.ItemFrom == ItemFrom.Seed)
                    {
                        var cropData = crop.data.Find(x => x.CropNo == itemCondition.ItemID);
                        _labelBuyNames[i].text = cropData.CropName;
                    }
                    else
                    {
                        _labelBuyNames[i].text = string.Empty;
                    }

                    // A missing item counts as zero. For example, holding 3 of a required 5
                    // renders "3/5" with the 3 in red; holding 5 or more switches the number to
                    // the other color.
                    var currCount = item != null ? item.ItemCount : 0;
                    if (currCount >= itemCondition.ItemCount)
                    {
                        _labelBuyCounts[i].text = string.Format("<color=#72FF00>{0}</color>/{1}", currCount, itemCondition.ItemCount);
                    }
                    else
                    {
                        _labelBuyCounts[i].text = string.Format("<color=red>{0}</color>/{1}", currCount, itemCondition.ItemCount);
                    }

                    string iconPath = IconUtil.GetItemIconPath(itemCondition.ItemFrom, itemCondition.ItemID);
                    var sprite = Manager<ResManager>.Instance.Load<Sprite>(iconPath);
                    // Buy-slot icons are drawn at half scale whatever the item kind.
                    _spriteBuyIcons[i].transform.localScale = Vector3.one * 0.5f;
                    _spriteBuyIcons[i].sprite = sprite;
                }
            }
            else if (data.quest.MainQuestID == 10002)//充值
            {
                _nodeBuy.gameObject.SetActive(false);
                _nodeRecharge.gameObject.SetActive(true);
                _nodeMission.gameObject.SetActive(false);
                _labelRechargeCount.text = string.Format("充值{0}", data.quest.TargetValue);
            }
            else//任务
            {
                _nodeBuy.gameObject.SetActive(false);
                _nodeRecharge.gameObject.SetActive(false);
                _nodeMission.gameObject.SetActive(true);
                _labelMissionDescription.text = data.quest.Description;
            }

            // Assumes the quest has at least one reward item; only the first is shown, and any
            // further rewards are ignored.
            var rewardItemDate = data.quest.RewardItems[0];
            string rewardIconPath = IconUtil.GetItemIconPath(rewardItemDate.ItemFrom, rewardItemDate.ItemID);
            var rewardsprite = Manager<ResManager>.Instance.Load<Sprite>(rewardIconPath);
            // The kind-specific scale is multiplied by 0.95, so a kind scale of 2 gives a local
            // scale of 1.9. This scale is separate from SetNativeSize, which resizes the rect to
            // the sprite's native pixel size.
            _spriteReward.transform.localScale = Vector3.one * 0.95f * IconUtil.GetItemIconScale(rewardItemDate.ItemFrom);
            _spriteReward.sprite = rewardsprite;
            _spriteReward.SetNativeSize();
            // The count gets a "* " prefix, so 20 becomes "* 20".
            _labelRewardCount.text = string.Format("* {0}", rewardItemDate.ItemCount);
        }

        protected override void OnBind()
        {
            _nodeBuy = transform.Find("Content/NodeBuy");
            _nodeRecharge = transform.Find("Content/NodeRecharge");
            _nodeMission = transform.Find("Content/NodeMission");

            btnReceive = transform.Find("Content/BtnReceive").GetComponent<Button>();
            btnDone = transform.Find("Content/BtnDone").GetComponent<Button>();
            _nodeCompleted = transform.Find("Content/BtnComplete");

            // The new-state marker is Statu1 and the uncomplete marker is Statu0; the completed
            // marker is the BtnComplete node.
            _nodeStateNew = transform.Find("Content/Statu1");
            _nodeStateUncomplete = transform.Find("Content/Statu0");

            _spriteReward = transform.Find("Content/Reward/Sprite").GetComponent<Image>();
            _labelRewardCount = transform.Find("Content/Reward/LabelCount").GetComponent<Text>();
            _labelMissionDescription = transform.Find("Content/NodeMission/Item0/LabelDescription").GetComponent<Text>();
            _labelRechargeCount = transform.Find("Content/NodeRecharge/Item0/LabelCount").GetComponent<Text>();
            // Builds two buy slots, and this count is the upper bound on slotCount in UpdateData.
            for (int i = 0; i < 2; i++)
            {
                var label = transform.Find(string.Format("Content/NodeBuy/Item{0}/LabelCount", i)).GetComponent<Text>();
                _labelBuyCounts.Add(label);

                var label2 = transform.Find(string.Format("Content/NodeBuy/Item{0}/LabelName", i)).GetComponent<Text>();
                _labelBuyNames.Add(label2);


                var sprite = transform.Find(string.Format("Content/NodeBuy/Item{0}/Sprite", i)).GetComponent<Image>();
                _spriteBuyIcons.Add(sprite);
            }
        }
    }
}
