/*
 * Fills one seed row from an Item and slides it in on Repaint. The row shows the crop name from
 * FarmTool, the count, and the seed icon for its ItemID. OnBind finds the child nodes and wires
 * the detail button. That button sends the row index and the last record to the presenter from
 * SetPresenter.
 */
using DG.Tweening;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Warehouse
{
    public class SeedListItem : UIListElement
    {
        private ISeedListPresenter presenter;
        private Text _labelName;
        private Text _labelCount;
        private Image _spriteIcon;
        private Button _btnDetail;
        private Item _data;
        private RectTransform _nodeContent;

        public SeedListItem()
        {
        }

        public void SetPresenter(ISeedListPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void Repaint()
        {
            // Completing the node's earlier tweens first keeps repaints from stacking. The row
            // rises from 452 units below over 0.35 s, after a delay of 0.0343 s per index.
            DOTween.Complete(_nodeContent);
            _nodeContent.localPosition = new Vector3(0, -452);
            float delay = 0.1f * index * Mathf.Pow(0.7f, 3);
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delay);
        }

        public void UpdateData(Item data)
        {
            if (data != null)
            {
                _data = data;
                // Seeds take their name from the crop name lookup, using the same ItemID.
                _labelName.text = FarmTool.GetCropName(data.ItemID);
                _labelCount.text = data.ItemCount.ToString();
                var path = IconUtil.GetSeedIcon(data.ItemID);
                var sprite = Manager<ResManager>.Instance.Load<Sprite>(path);
                _spriteIcon.sprite = sprite;
            }
        }

        protected override void OnBind()
        {
            _nodeContent = transform.Find("Content") as RectTransform;
            _labelName = _nodeContent.Find("LabelName").GetComponent<Text>();
            _labelCount = _nodeContent.Find("LabelCount").GetComponent<Text>();
            _spriteIcon = _nodeContent.Find("Sprite").GetComponent<Image>();
            _btnDetail = _nodeContent.Find("BtnDetail").GetComponent<Button>();
            _btnDetail.onClick.AddListener(() => OnDetailClick());
        }

        private void OnDetailClick()
        {
            if (presenter != null) { presenter.OnDetailSeed(index, _data); }
        }
    }
}
