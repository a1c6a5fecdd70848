/*
 * Fills one scissors row from an Item, with its count and the icon for its ItemID, and slides it
 * in on Repaint. OnBind finds the child nodes and wires a detail button and a sell button. A sell
 * click sends the row index and the last record to the presenter from SetPresenter.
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
    public class ScissorsListItem : UIListElement
    {
        private Text _labelCount;
        private Image _spriteIcon;
        private RectTransform _nodeDetail;
        private Button _btnDetail;
        private RectTransform _nodeSell;
        private Button _btnSell;
        private Item _data;
        private RectTransform _nodeContent;
        private IScissorsListPresenter presenter;

        public ScissorsListItem()
        {
        }

        public void SetPresenter(IScissorsListPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void Repaint()
        {
            // Tweens left on the node are completed before restarting, so a row never carries two
            // moves. The slide starts 452 units low, lasts 0.35 s, and waits 0.0343 s per index,
            // about 0.17 s for row 5.
            DOTween.Complete(_nodeContent);
            _nodeContent.localPosition = new Vector3(0, -452);
            float delay = 0.1f * index * Mathf.Pow(0.7f, 3);
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delay);
        }

        public void UpdateData(Item data)
        {
            if (data != null)
            {
                // Stored so the sell click can send the record last shown; until then it is null.
                _data = data;
                _labelCount.text = data.ItemCount.ToString();
                var path = IconUtil.GetScissorIcon(data.ItemID);
                var sprite = Manager<ResManager>.Instance.Load<Sprite>(path);
                _spriteIcon.sprite = sprite;
            }
        }

        protected override void OnBind()
        {
            _nodeContent = transform.Find("Content") as RectTransform;
            _labelCount = _nodeContent.Find("LabelCount").GetComponent<Text>();
            _spriteIcon = _nodeContent.Find("Sprite").GetComponent<Image>();
            _nodeDetail = _nodeContent.Find("BtnDetail") as RectTransform;
            _btnDetail = _nodeDetail.GetComponent<Button>();
            _btnDetail.onClick.AddListener(() => OnDetailClick());
            _nodeSell = _nodeContent.Find("BtnSell") as RectTransform;
            _btnSell = _nodeSell.GetComponent<Button>();
            _btnSell.onClick.AddListener(() => OnSellClick());
        }

        private void OnDetailClick()
        {

        }

        private void OnSellClick()
        {
            if (presenter != null) { presenter.OnScissorsSell(index, _data); }
        }
    }
}
