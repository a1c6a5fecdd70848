/*
 * One row of the livestock sale list. It shows the animal's configured name, its weight and an
 * icon, plus two switch layouts chosen from the animal's state and whether its weight has reached
 * MinWeight. OnBind finds the widgets under "Content". UpdateData maps a LiveStock record onto
 * them. Repaint replays the staggered slide-in shared by the other list rows.
 */
using DG.Tweening;
using Framework.Core;
using Framework.Core.UI;
using Game.Common;
using Game.Common.UI;
using Game.Common.FarmConfigData;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Goods
{
    /// <summary>
    /// 出售牲畜列表元素
    /// </summary>
    public class SellAnimalListItem : UIListElement
    {
        private Text _labelName;

        private Text _labelWeight;

        private Image _spriteIcon;

        public Button btnSell;

        public Button btnDetail;

        private UISwitchLayout _switchState;

        private UISwitchLayout _switchWeight;

        private Common.FarmData.LiveStock _data;

        private Transform _nodeContent;

        public void Repaint()
        {
            _nodeContent.DOComplete();
            _nodeContent.localPosition = new Vector3(0, -452);

            // The delay grows by 0.0343 s per row index; row 2 waits about 0.069 s.
            float delay = 0.1f * index * Mathf.Pow(0.7f, 3);
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delay);
        }

        public void UpdateData(Common.FarmData.LiveStock data)
        {
            if (data != null)
            {
                _data = data;
                var animalConfig = CacheManager.GetData<AnimalConfig>();
                // AnimalNo is used as a 1-based position: AnimalNo 1 reads config entry 0, so it
                // must lie between 1 and the config list's count.
                var animal = animalConfig.data[data.AnimalNo - 1];
                _labelName.text = animal.AnimalName;
                // The weight is followed by the unit 斤, so a weight of 12 shows "12斤".
                _labelWeight.text = string.Format("{0}斤", data.Weight);

                // The state layout picks one of four entries. State 1 with weight below MinWeight
                // gives 1, and state 1 otherwise gives 0. State 6 gives 3, and any other state
                // gives 2. For example, state 1, weight 8 and MinWeight 10 gives 1.
                if (data.AnimalState == 1)
                {
                    if (data.Weight < data.MinWeight)
                    {
                        _switchState.activeIndex = 1;
                    }
                    else
                    {
                        _switchState.activeIndex = 0;
                    }
                }
                else if (data.AnimalState == 6)
                {
                    _switchState.activeIndex = 3;
                }
                else
                {
                    _switchState.activeIndex = 2;
                }

                // The weight layout is independent of state: 0 below MinWeight, 1 at or above it,
                // so a weight equal to MinWeight counts as reached.
                if (data.Weight < data.MinWeight)
                {
                    _switchWeight.activeIndex = 0;
                }
                else
                {
                    _switchWeight.activeIndex = 1;
                }

                Sprite sprite = ResManager.Instance.Load<Sprite>(IconUtil.GetAnimalIcon(data.AnimalNo));
                _spriteIcon.sprite = sprite;
            }
        }

        protected override void OnBind()
        {
            _nodeContent = transform.Find("Content");
            _labelName = _nodeContent.Find("LabelName").GetComponent<Text>();
            _labelWeight = _nodeContent.Find("LabelWeight").GetComponent<Text>();
            _spriteIcon = _nodeContent.Find("Sprite").GetComponent<Image>();
            btnSell = _nodeContent.Find("BtnSell").GetComponent<Button>();
            btnDetail = _nodeContent.Find("BtnDetail").GetComponent<Button>();
            _switchState = _nodeContent.GetComponent<UISwitchLayout>();
            _switchWeight = _nodeContent.Find("Weight").GetComponent<UISwitchLayout>();
        }
    }
}
