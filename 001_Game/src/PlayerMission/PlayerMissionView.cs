/*
 * Builds the mission screen's widgets from fixed child paths and exposes setters that the
 * presenter drives. PlayerMissionView holds seven day toggles, two mission slots and five
 * red-packet buttons, and its constructor writes a countdown to fifteen days after account
 * creation. User actions leave through the public Action fields and the IPlayerMissionPresent
 * passed to SetPresent, which both mission slots share. MissionItem renders one mission config
 * entry either as a planting task with a claimable red packet or as a level goal, using QuestID -
 * 100000 as both day and level number. RedPackItem shows a single packet's state.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Framework.Core;
using Framework.Core.UI;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.PlayerMission
{
    public class PlayerMissionView : UIView
    {
        public Action OnToggleLeftClick;
        public Action OnToggleRightClick;
        /// <summary>
        /// When set, the constructor's packet-button listeners invoke this with the packet index.
        /// </summary>
        public Action<int> OnRedPackRecive;

        /// <summary>
        /// Set by SetPresent. The close button and the mission slots call into it, so it must be
        /// set before they are used.
        /// </summary>
        private IPlayerMissionPresent _present;
        private Transform _nodeRule;
        private UIToggleGroup _toggleGroup;
        private Transform _nodeToggleLeft;
        private Transform _nodeToggleRight;
        private List<MissionItem> _missionItems;
        private List<RedPackItem> _redPackItems;
        private List<ToggleItem> _toggleItems;
        private Slider _process;

        public PlayerMissionView(RectTransform transform) : base(transform)
        {
            Player player = CacheManager.GetData<Player>();
            DateTime createTime = DateTime.Parse(player.CreateTime);
            DateTime creatDate = new DateTime(createTime.Year, createTime.Month, createTime.Day);
            // The countdown ends at midnight fifteen days after the creation date and is computed
            // once, when the view is built. Created 10 days ago and opened at 10:00 gives 4 days
            // 14 hours.
            creatDate = creatDate.AddDays(15);
            TimeSpan timeSpan = creatDate - DateTime.Now;
            Text labelTime = transform.Find("Content/LeftTime/Text").GetComponent<Text>();
            string hour = timeSpan.Hours.ToString("00");
            string minute = timeSpan.Minutes.ToString("00");
            // Within the last day the day field is left out and only hours and minutes show.
            if (timeSpan.Days <= 0)
            {
                labelTime.text = string.Format("倒计时:{0}时{1}分", hour, minute);
            }
            else
            {
                string day = timeSpan.Days.ToString("00");
                labelTime.text = string.Format("倒计时:{0}天{1}时{2}分", day, hour, minute);
            }


            Button btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                Hide();
                _present.CloseView();
            });

            _nodeRule = transform.Find("Rule");
            Button btnRule = transform.Find("Content/BtnRule").GetComponent<Button>();
            btnRule.onClick.AddListener(() =>
            {
                _nodeRule.gameObject.SetActive(true);
            });
            Button btnRuleClose = transform.Find("Rule/BtnClose").GetComponent<Button>();
            btnRuleClose.onClick.AddListener(() =>
            {
                _nodeRule.gameObject.SetActive(false);
            });

            _toggleGroup = transform.Find("Content/ToggleGroup").GetComponent<UIToggleGroup>();
            _toggleItems = new List<ToggleItem>();
            // Seven toggles named Toggle0 to Toggle6 must exist under the group, matching the
            // seven days a page shows.
            for (int i = 0; i < 7; i++)
            {
                Transform toggleTransform = _toggleGroup.transform.Find(string.Format("Toggle{0}", i));
                ToggleItem toggleItem = new ToggleItem(toggleTransform);
                _toggleItems.Add(toggleItem);
            }
            Button btnToggleLeft = transform.Find("Content/ToggleLeft").GetComponent<Button>();
            btnToggleLeft.onClick.AddListener(() =>
            {
                if (OnToggleLeftClick == null) { return; };
                OnToggleLeftClick();
            });
            Button btnToggleRight = transform.Find("Content/ToggleRight").GetComponent<Button>();
            btnToggleRight.onClick.AddListener(() =>
            {
                if (OnToggleRightClick == null) { return; };
                OnToggleRightClick();
            });

            _missionItems = new List<MissionItem>();
            // Slot 0 is filled by UpdateMission1Item as the planting mission with a red packet;
            // slot 1 is filled by UpdateMission2Item as the level goal.
            for (int i = 0; i < 2; i++)
            {
                Transform toggleTransform = transform.Find(string.Format("Content/Mission/Item{0}", i));
                MissionItem missionItem = new MissionItem(toggleTransform);
                _missionItems.Add(missionItem);
            }

            _process = transform.Find("Content/RedPackProcess").GetComponent<Slider>();
            _redPackItems = new List<RedPackItem>();
            for (int i = 0; i < 5; i++)
            {
                // A per-iteration copy, so each listener keeps its own packet index rather than
                // the shared loop variable's final value of 5.
                int index = i;
                Transform transformTemp = transform.Find(string.Format("Content/RedPackProcess/RedPackGroup/RedPack{0}", i));
                RedPackItem item = new RedPackItem(transformTemp);

                item.packing.onClick.AddListener(() =>
                {
                    if (OnRedPackRecive == null) { return; }
                    OnRedPackRecive(index);
                });

                _redPackItems.Add(item);
            }

            _nodeToggleLeft = transform.Find("Content/ToggleLeft");
            _nodeToggleRight = transform.Find("Content/ToggleRight");
        }

        /// <summary>
        /// Must run before UpdateMission1Item or UpdateMission2Item, since both slots call the
        /// presenter while updating.
        /// </summary>
        public void SetPresent(IPlayerMissionPresent present)
        {
            _present = present;
            for (int i = 0; i < 2; i++)
            {
                _missionItems[i].present = present;
            }
        }

        public void SetToggleIndex(int index)
        {
            _toggleGroup.SetToggleActive(index);
        }

        public void Init()
        {
            InitRedPackedBtn();
        }

        private void UpdateToggle()
        {
        }

        /// <summary>
        /// 初始化所有button
        /// </summary>

        private void InitRedPackedBtn()
        {
            for (int i = 0; i < 5; i++)
            {
                int index = i;
                _redPackItems[i].packing.onClick.AddListener(() =>
                {
                    _present.DeliverRedPack(index);
                });
            }
        }

        /// <summary>
        /// Toggle i shows day page + i + 1, so page 2 shows days 3 to 9; each toggle also receives
        /// creatDay.
        /// </summary>
        public void UpdateAllToggleItem(int page, int creatDay)
        {
            for (int i = 0; i < 7; i++)
            {
                _toggleItems[i].Update(page + i + 1, creatDay);
            }
        }

        public void SetToggleChangeMethod(Action<int> action)
        {
            _toggleGroup.OnValueChange = action;
        }

        /// <summary>
        /// Position 0 moves the active toggle one step right and position 1 one step left, matching
        /// a left or right page move so the same day stays selected. Any other value is ignored.
        /// </summary>
        public void SetToggleGroupIndex(int position)
        {
            if (position != 0 && position != 1)
            {
                return;
            }
            int nowIndex = _toggleGroup.GetActiveToggleIndex();
            if (position == 0)
            {
                nowIndex += 1;

            }
            else
            {
                nowIndex -= 1;
            }
            _toggleGroup.SetToggleActive(nowIndex);
        }

        /// <summary>
        /// When animated, the value tweens over two seconds in a DOTween sequence; otherwise the
        /// slider jumps to the value.
        /// </summary>
        public void UpdateSlider(float value, bool isAni)
        {
            if (isAni)
            {
                var sequence = DOTween.Sequence();
                sequence.Append(_process.DOValue(value, 2));
            }
            else
            {
                _process.value = value;
            }
        }

        public void UpdateSliderButton(float value)
        {
            int index = 0;
            // The slider's red-packet tiers are 0.2 apart (see MathSliderValueAndRecordTotalSum).
            for (float i = 0; value > i; value -= 0.2f)
            {
                index++;
            }
        }

        public void UpdateMission1Item(Game.Common.FarmConfigData.MissionItem info)
        {
            _missionItems[0].Update1(info);
        }

        public void UpdateMission2Item(Game.Common.FarmConfigData.MissionItem info)
        {
            _missionItems[1].Update2(info);
        }
        public void SetRedPackState(List<RedPackState> redPackStates)
        {
            // Exactly five packets are updated, so the list needs at least five entries.
            for (int i = 0; i < 5; i++)
            {
                _redPackItems[i].Update(redPackStates[i]);
            }
        }

        public void SetRedPackValue(int[] values)
        {
            for (int i = 0; i < 5; i++)
            {
                // Values are shown divided by ten, so 15 reads ￥ 1.5; the array needs at least
                // five entries.
                _redPackItems[i].labelText.text = string.Format("￥ {0}", values[i] / 10f);
            }
        }

        public void SetToggleLeftActive(bool active)
        {
            _nodeToggleLeft.gameObject.SetActive(active);
        }

        public void SetToggleRightActive(bool active)
        {
            _nodeToggleRight.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// One mission slot bound to fixed child nodes. present must be set before Update1 or Update2
    /// runs.
    /// </summary>
    public class MissionItem
    {
        public IPlayerMissionPresent present;

        private Text _labelDetile;
        private Image _icon;
        private Image _redPackIcon;
        private Text _labelMissionProcess;
        private Button _btnMissionPacking;
        private GameObject _nodeMissionPacked;
        private GameObject _nodeDone;
        private GameObject _nodeBg;
        private GameObject _nodeBgRedPack;
        private GameObject _nodeBgMask;
        private GameObject _nodeLight;
        private GameObject _nodeRedPackMask;

        public MissionItem(Transform transform)
        {
            _labelDetile = transform.Find("LabelDetil").GetComponent<Text>();
            _icon = transform.Find("Icon").GetComponent<Image>();
            _redPackIcon = transform.Find("BgRedPack/Packing").GetComponent<Image>();
            _labelMissionProcess = transform.Find("Icon/Text").GetComponent<Text>();
            _nodeDone = transform.Find("Done").gameObject;

            _nodeBg = transform.Find("Bg").gameObject;
            _nodeBgRedPack = transform.Find("BgRedPack").gameObject;
            _btnMissionPacking = transform.Find("BgRedPack/Packing").GetComponent<Button>();
            _nodeMissionPacked = transform.Find("BgRedPack/Packed").gameObject;
            _nodeBgMask = transform.Find("BgMask").gameObject;
            _nodeRedPackMask = transform.Find("BgRedPack/PackMask").gameObject;
            _nodeLight = transform.Find("BgRedPack/Light").gameObject;
        }

        /// <summary>
        /// Exactly one background shows: the red-packet one for planting missions, the plain one
        /// for level goals.
        /// </summary>
        private void SetBgType(bool isRedPack)
        {
            _nodeBgRedPack.SetActive(isRedPack);
            _nodeBg.SetActive(!isRedPack);
        }

        public void Update1(Game.Common.FarmConfigData.MissionItem info)
        {
            // QuestID - 100000 serves as the mission's day number for locking and, further down,
            // as its required player level.
            _nodeBgMask.SetActive(present.IsLock(info.QuestID - 100000));
            SetBgType(true);
            // Takes the text between the first '(' and the next ')', removes 种植, and rebuilds the
            // label: a bracketed 种植X with TargetValue 5 becomes X种植5次. Description must contain
            // that bracketed part.
            string tempString = info.Description.Split('(', ')')[1].Replace("种植", string.Empty);
            tempString = string.Format("{0}种植{1}次", tempString, info.TargetValue);
            _labelDetile.text = tempString;


            _icon.gameObject.SetActive(true);
            // The crop icon id is MainQuestID - 1000; the red-packet icon is chosen by the reward
            // divided by ten.
            string cropIconPath = IconUtil.GetCropIcon(info.MainQuestID - 1000);
            Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(cropIconPath);
            _icon.sprite = sprite;

            string redPackIconPath = IconUtil.GetRedPackIcon(info.RewardItems[0].ItemCount / 10f);

            Sprite redPackSprite = Manager<ResManager>.Instance.Load<Sprite>(redPackIconPath);
            _redPackIcon.sprite = redPackSprite;
            // The quest must be in the presenter's list, since its CurrentValue and State are read
            // right away.
            PlayerQuest playerQuest = present.GetQuest(info.QuestID);
            _labelMissionProcess.text = string.Format("{0}/{1}", playerQuest.CurrentValue, info.TargetValue);
            // The done mark shows only for unlocked quests past state 0.
            if (present.IsLock(info.QuestID - 100000) || playerQuest.State == 0)
            {
                _nodeDone.SetActive(false);
            }
            else
            {
                _nodeDone.SetActive(true);
            }


            // Locked shows a masked, unlit button, and state 1 with enough level shows an
            // unmasked, lit button to claim. State 0 that is short on level or progress stays
            // masked, and state 2 shows the packed node instead of the button. Any other
            // combination leaves these nodes as the previous entry set them.
            if (present.IsLock(info.QuestID - 100000))
            {
                _nodeRedPackMask.SetActive(true);
                _nodeMissionPacked.SetActive(false);
                _btnMissionPacking.gameObject.SetActive(true);
                _nodeLight.SetActive(false);
            }
            else if (playerQuest.State == 1 && present.GetPlayerLevel() >= info.QuestID - 100000)
            {
                _nodeRedPackMask.SetActive(false);
                _nodeMissionPacked.SetActive(false);
                _btnMissionPacking.gameObject.SetActive(true);
                _nodeLight.SetActive(true);
            }
            else if ((present.GetPlayerLevel() < info.QuestID - 100000 || playerQuest.CurrentValue != info.TargetValue) && playerQuest.State == 0)
            {
                _nodeRedPackMask.SetActive(true);
                _nodeMissionPacked.SetActive(false);
                _btnMissionPacking.gameObject.SetActive(true);
                _nodeLight.SetActive(false);
            }
            else if (playerQuest.State == 2)
            {
                _nodeRedPackMask.SetActive(false);
                _nodeMissionPacked.SetActive(true);
                _btnMissionPacking.gameObject.SetActive(false);
                _nodeLight.SetActive(false);
            }

            // The slot is reused across entries, so old listeners are removed and a click delivers
            // only the quest now shown.
            _btnMissionPacking.onClick.RemoveAllListeners();

            _btnMissionPacking.onClick.AddListener(() =>
            {
                present.DeliverMission(info.QuestID);
            });
        }

        /// <summary>
        /// Shows the level goal: hides the crop icon, switches to the plain background and names
        /// the level QuestID - 100000. The done mark follows the same rule as in Update1.
        /// </summary>
        public void Update2(Game.Common.FarmConfigData.MissionItem info)
        {
            _nodeBgMask.SetActive(present.IsLock(info.QuestID - 100000));
            _icon.gameObject.SetActive(false);
            SetBgType(false);
            _labelDetile.text = string.Format("等级达到LV.{0}", info.QuestID - 100000);

            PlayerQuest playerQuest = present.GetQuest(info.QuestID);
            if (present.IsLock(info.QuestID - 100000) || playerQuest.State == 0)
            {
                _nodeDone.SetActive(false);
            }
            else
            {
                _nodeDone.SetActive(true);
            }
        }
    }

    public class RedPackItem
    {
        public Button packing;
        private GameObject _packed;
        public Text labelText;
        private GameObject _nodeMask;

        public RedPackItem(Transform transform)
        {
            packing = transform.Find("Packing").GetComponent<Button>();
            _packed = transform.Find("Packed").gameObject;
            labelText = transform.Find("Text").GetComponent<Text>();
            _nodeMask = transform.Find("Mask").gameObject;
        }

        /// <summary>
        /// Each state turns on its own node: UnPack the mask, Packing the claim button, Packed the
        /// packed marker.
        /// </summary>
        public void Update(RedPackState redPackState)
        {
            _nodeMask.SetActive(redPackState == RedPackState.UnPack);
            packing.gameObject.SetActive(redPackState == RedPackState.Packing);
            _packed.gameObject.SetActive(redPackState == RedPackState.Packed);

        }
    }
}
