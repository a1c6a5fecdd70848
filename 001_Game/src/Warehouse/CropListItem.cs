/*
 * Fills one crop row from an Item and slides the row in on Repaint. The row shows a name from
 * FarmTool, a count, and an icon at its native size. OnBind finds the child nodes and wires the
 * sell button. That button sends the row index and the last record to the presenter set with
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
    public class CropListItem : UIListElement
    {
        private ICropListPresenter presenter;
        private Text _labelName;
        private Text _labelCount;
        private Image _spriteIcon;
        private Button _btnSell;
        private Item _data;
        private RectTransform _nodeContent;

        public CropListItem()
        {
        }

        public void SetPresenter(ICropListPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void Repaint()
        {
            // Completing tweens on the node first stops moves from overlapping. The row starts 452
            // units low and rises over 0.35 s, with each index adding about 0.034 s of delay.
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
                _labelName.text = FarmTool.GetCropName(data.ItemID);
                _labelCount.text = data.ItemCount.ToString();
                var path = IconUtil.GetCropIcon(data.ItemID);
                var sprite = Manager<ResManager>.Instance.Load<Sprite>(path);
                _spriteIcon.sprite = sprite;
                // Resizes the image to fit the new sprite, so an icon of a different size is not
                // stretched to the previous one's size.
                _spriteIcon.SetNativeSize();
            }
        }

        protected override void OnBind()
        {
            _nodeContent = transform.Find("Content") as RectTransform;
            _labelName = _nodeContent.Find("LabelName").GetComponent<Text>();
            _labelCount = _nodeContent.Find("LabelCount").GetComponent<Text>();
            _spriteIcon = _nodeContent.Find("Sprite").GetComponent<Image>();
            _btnSell = _nodeContent.Find("BtnSell").GetComponent<Button>();
            _btnSell.onClick.AddListener(() => OnSellClick());
        }

        private void OnSellClick()
        {
            if (presenter != null) { presenter.OnCropSell(index, _data); }
        }
    }
}
