/*
 * Fills one red packet row from an Item, treating its ItemID as the packet level, and slides the
 * row in on Repaint. OnBind finds the child nodes and wires the use button. That button sends the
 * row index and the last record to the presenter from SetPresenter.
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
    public class RedpacketListItem : UIListElement
    {
        private Text _labelLevel;
        private Text _labelCount;
        private Image _spriteIcon;
        private Button _btnUse;
        private RectTransform _nodeUse;
        private Item _data;
        private RectTransform _nodeContent;
        private IRedpacketListPresenter presenter;

        public RedpacketListItem()
        {
        }

        public void SetPresenter(IRedpacketListPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void Repaint()
        {
            // Completing earlier tweens first keeps repeated repaints from overlapping. The row
            // starts 452 units down, rises over 0.35 s, and waits 0.0343 s per index.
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
                _labelCount.text = data.ItemCount.ToString();
                // ItemID is both the level and a 1-based icon index. Level 3 shows 3 with the
                // level suffix and takes redpacketIcons[2].
                _labelLevel.text = string.Format("{0}级", data.ItemID);
                var sprite = Manager<ResManager>.Instance.Load<Sprite>(IconUtil.redpacketIcons[data.ItemID - 1]);
                _spriteIcon.sprite = sprite;
                // Resizes the image to the loaded sprite, so packet icons of different sizes keep
                // their own proportions.
                _spriteIcon.SetNativeSize();
            }
        }

        protected override void OnBind()
        {
            _nodeContent = transform.Find("Content") as RectTransform;
            _labelLevel = _nodeContent.Find("LabelLevel").GetComponent<Text>();
            _labelCount = _nodeContent.Find("LabelCount").GetComponent<Text>();
            _spriteIcon = _nodeContent.Find("Sprite").GetComponent<Image>();
            _nodeUse = _nodeContent.Find("BtnUse") as RectTransform;
            _btnUse = _nodeUse.GetComponent<Button>();
            _btnUse.onClick.AddListener(() => OnUseClick());
        }

        private void OnUseClick()
        {
            if (presenter != null) { presenter.OnRedpacketUse(index, _data); }
        }
    }
}
