/*
 * Fills one row of an animal list from a LiveStock record and slides the row in. OnBind looks up
 * the child nodes once and wires the sell and detail buttons. UpdateData then sets name, weight,
 * icon and two layout switches from the record and the cached AnimalConfig, and Repaint animates
 * the content node. Each click sends the row index and the last record passed to UpdateData to the
 * presenter given through SetPresenter. A click is forwarded only once that presenter is set.
 */
using DG.Tweening;
using Framework.Core;
using Framework.Core.UI;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Warehouse
{
    public class AnimalListItem : UIListElement
    {
        private Text _labelName;
        private Text _labelWeight;
        private Image _spriteIcon;
        private Button _btnSell;
        private Button _btnDetail;
        private UISwitchLayout _switchState; //0出售 1喂食 2成长中 3死亡
        private UISwitchLayout _switchWeight;
        /// <summary>
        /// Holds the last non-null record passed to UpdateData. The button handlers send it on, so
        /// it stays null until a record arrives.
        /// </summary>
        private LiveStock _data;

        private RectTransform _nodeContent;
        private IAnimalListPresenter presenter;

        public AnimalListItem()
        {
        }

        public void SetPresenter(IAnimalListPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void Repaint()
        {
            // Finishing any tween still running on the node first keeps a quick second Repaint
            // from stacking two moves. The row then drops 452 units and slides back over 0.35 s.
            // Its delay is 0.1 × 0.343 = 0.0343 s per index, so row 3 starts about 0.10 s after
            // row 0.
            DOTween.Complete(_nodeContent);
            _nodeContent.localPosition = new Vector3(0, -452);
            float delay = 0.1f * index * Mathf.Pow(0.7f, 3);
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delay);
        }

        public void UpdateData(LiveStock data)
        {
            if (data != null)
            {
                _data = data;
                var animalConfig = CacheManager.GetData<AnimalConfig>();
                // AnimalNo is treated as 1-based: animal 1 reads config entry 0.
                var animaldata = animalConfig.data[data.AnimalNo - 1];
                _labelName.text = animaldata.AnimalName;
                _labelWeight.text = string.Format("{0}斤", data.Weight);
                // State 1 picks layout 1 or 0 by weight, state 6 shows layout 3, and any other
                // state shows layout 2. For example, state 1 with weight 8 and MinWeight 10 gives
                // layout 1.
                if (data.AnimalState == 1)
                {
                    if (data.Weight < animaldata.MinWeight)
                        _switchState.activeIndex = 1;
                    else
                        _switchState.activeIndex = 0;
                }
                else if (data.AnimalState == 6)
                {
                    _switchState.activeIndex = 3;
                }
                else
                {
                    _switchState.activeIndex = 2;
                }
                // The weight switch is set for every state: 0 below MinWeight, 1 at or above it.
                if (data.Weight < animaldata.MinWeight)
                {
                    _switchWeight.activeIndex = 0;
                }
                else
                {
                    _switchWeight.activeIndex = 1;
                }
                var sprite = Manager<ResManager>.Instance.Load<Sprite>(IconUtil.GetAnimalIcon(data.AnimalNo));
                _spriteIcon.sprite = sprite;
            }
        }

        protected override void OnBind()
        {
            // Each child is looked up by its exact name. If one is missing, Find returns null and
            // the chained GetComponent call throws.
            _nodeContent = transform.Find("Content") as RectTransform;
            _labelName = _nodeContent.Find("LabelName").GetComponent<Text>();
            _labelWeight = _nodeContent.Find("LabelWeight").GetComponent<Text>();
            _spriteIcon = _nodeContent.Find("Sprite").GetComponent<Image>();
            _btnSell = _nodeContent.Find("BtnSell").GetComponent<Button>();
            _btnSell.onClick.AddListener(() => OnSellClick());
            _btnDetail = _nodeContent.Find("BtnDetail").GetComponent<Button>();
            _btnDetail.onClick.AddListener(() => OnDetailClick());
            _switchState = _nodeContent.GetComponent<UISwitchLayout>();
            _switchWeight = _nodeContent.Find("Weight").GetComponent<UISwitchLayout>();

        }

        private void OnSellClick()
        {
            if (presenter != null) { presenter.OnAnimalSell(index, _data); }
        }

        private void OnDetailClick()
        {
            if (presenter != null) { presenter.OnAnimalDetail(index, _data); }
        }
    }
}
