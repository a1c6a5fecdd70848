/*
 * Drives one fighter panel in a fight: name, VIP level, avatar, HP bar, backer counts, odds and
 * the row of bet buttons beside it. The constructor caches the widgets, picks the bet node from
 * the panel's siblings by the panel's name, and lays out the bet buttons. SetFighter then fills
 * everything from a Fighter. The Update methods refresh single values as the fight goes on. The
 * bet lists, btnSupport and nodeBet are public, so other code can read them.
 */
using System.Collections.Generic;
using Framework.Core;
using UnityEngine;
using UnityEngine.UI;
using Game.Common;

namespace Game.Fight
{

    public class FighterItem
    {
        public Transform transform;
        public Text _labelName;

        public Transform _rewardInfo;
        public Transform _namePos0;
        public Transform _namePos1;
        Text _labelSupport;
        Text _labelSupportAll;
        Text _labelReward;
        Text _labelLife;
        Text _textVip;
        public Button btnSupport;
        public Transform nodeSupportDisable;

        public Transform nodeBet;
        public Image spriteIcon;
        Slider _spriteLifeProgress;
        /// <summary>
        /// btnBets and labelBets are filled together, so index i in one matches index i in the
        /// other.
        /// </summary>
        public List<Button> btnBets = new List<Button>();
        public List<Text> labelBets = new List<Text>();

        public FighterItem(Transform transform)
        {
            this.transform = transform;
            _namePos0 = transform.Find("NamePos0");
            _namePos1 = transform.Find("NamePos1");
            _rewardInfo = transform.Find("RewardInfo");
            _labelName = transform.Find("LabelName").GetComponent<Text>();
            _labelLife = transform.Find("Life/LabelLife").GetComponent<Text>();
            _labelSupportAll = transform.Find("RewardInfo/SupportAll/LabelSupportAll").GetComponent<Text>();
            _labelSupport = transform.Find("LabelSupport").GetComponent<Text>();
            _labelReward = transform.Find("RewardInfo/Reward/LabelReward").GetComponent<Text>();
            _spriteLifeProgress = transform.Find("Life").GetComponent<Slider>();
            spriteIcon = transform.Find("IconMask/Sprite").GetComponent<Image>();

            _textVip = transform.Find("SpriteMask/LabelVip").GetComponent<Text>();

            btnSupport = transform.Find("BtnSupport").GetComponent<Button>();
            nodeSupportDisable = transform.Find("BtnSupportDisable");

            // A panel named Player0 takes the sibling NodeBet0. Any other name takes NodeBet1.
            if (this.transform.name == "Player0")
            {
                nodeBet = transform.parent.Find("NodeBet0");
            }
            else
            {
                nodeBet = transform.parent.Find("NodeBet1");
            }

            for (int i = 0; i < nodeBet.childCount; i++)
            {
                Transform child = nodeBet.GetChild(i);
                Button btn = child.GetComponent<Button>();
                // Children without a Button are skipped, so they get no label entry either.
                if (btn == null)
                {
                    continue;
                }

                Text label = child.Find("LabelValue").GetComponent<Text>();
                btnBets.Add(btn);
                labelBets.Add(label);
            }

            SetNodePosition();
        }

        /// <summary>
        /// The step is the panel width divided by 13.5, truncated to an int, and button i sits at x
        /// = (-1.5 + i) steps. A width of 540 gives a step of 40 and x values of -60, -20, 20 and
        /// 60 for four buttons. Each button's y and z are kept.
        /// </summary>
        public void SetNodePosition()
        {
            float width = (transform as RectTransform).rect.width;
            int interval = (int)(width / 13.5);

            for (int i = 0; i < btnBets.Count; i++)
            {
                Vector3 pos = btnBets[i].transform.localPosition;
                pos.x = (-1.5f + i) * interval;
                btnBets[i].transform.localPosition = pos;
            }

        }

        public void SetFighter(Common.FarmData.Fighter fighter)
        {
            _labelName.text = fighter.NickName;

            _labelSupportAll.text = fighter.Backers.ToString();
            _labelReward.text = fighter.OddsValue.ToString();
            _labelLife.text = $"{fighter.Hp}/{fighter.MaxHp}";
            // Float division, so 30 of 120 HP gives 0.25 rather than the integer 0.
            _spriteLifeProgress.value = (float)fighter.Hp / (float)fighter.MaxHp;
            // The bet buttons start hidden for each fighter set here.
            nodeBet.gameObject.SetActive(false);

            _textVip.text = string.Format("VIP:{0}", fighter.VipLevel);
            // The lambda parameter spriteIcon hides the field of the same name, hence
            // this.spriteIcon. The avatar is set whenever the loader invokes the callback.
            FarmTool.LoadHeadIcon(fighter.Avatar, spriteIcon =>
            {
                this.spriteIcon.sprite = spriteIcon;
            });
        }

        public void UpdateHp(int value, int maxValue)
        {
            _labelLife.text = $"{value}/{maxValue}";
            _spriteLifeProgress.value = (float)value / (float)maxValue;
        }

        public void UpdateReward(int oddsValue)
        {
            _labelReward.text = oddsValue.ToString();
        }
        /// <summary>
        /// Sets the own-support label, which SetFighter never sets. UpdateBackers sets the total
        /// label instead.
        /// </summary>
        public void UpdateBackersSelf(int backers)
        {
            _labelSupport.text = backers.ToString();
        }
        public void UpdateBackers(int backers)
        {
            _labelSupportAll.text = backers.ToString();
        }
    }
}
