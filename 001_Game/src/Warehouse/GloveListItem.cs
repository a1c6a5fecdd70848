/*
 * Displays one glove row. UpdateData fills name, icon and use-button state from a PlayerItemCard,
 * Repaint replays a staggered slide-in, and clicks go to the presenter. OnBind looks up child
 * nodes by path under Content and wires the use button and a press-and-hold detail popup on the
 * background. The row keeps the last card given to UpdateData, which both handlers read.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;

namespace Game.Warehouse
{
    public class GloveListItem : UIListElement
    {
        private Text _labelName;
        private Image _spriteIcon;
        private Button _btnUse;
        private RectTransform _nodeUse;
        private RectTransform _nodeUseDisable;
        private PlayerItemCard _data;
        private RectTransform _nodeBg;
        private RectTransform _nodeContent;
        private IGloveListPresenter presenter;

        public void SetPresenter(IGloveListPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void Repaint()
        {
            // Finishes any tween still running, so a repeated Repaint does not stack moves before
            // the position reset.
            _nodeContent.DOComplete();
            _nodeContent.localPosition = new Vector3(0, -452f);
            // The delay grows with the row index: 0.1 × 0.343 ≈ 0.034 s per row, so row 5 starts
            // about 0.17 s late.
            var delay = 0.1f * index * Mathf.Pow(0.7f, 3);
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delay);
        }

        public void UpdateData(PlayerItemCard data)
        {
            if (data == null) return;
            _data = data;
            
            var itemConfig = CacheManager.GetData<ItemCardConfig>();
            // Looks up the card's config entry by CardID to get its display name.
            var item = itemConfig.data.Find(x => x.CardID == data.CardID);
            _labelName.text = item.CardName;
            var iconStr = IconUtil.GetEquipIcon(data.CardID);
            // Used equal to 1 shows the disabled node instead of the use button; any other value
            // shows the button.
            if (data.Used == 1)
            {
                _nodeUse.gameObject.SetActive(false);
                _nodeUseDisable.gameObject.SetActive(true);
            }
            else
            {
                _nodeUse.gameObject.SetActive(true);
                _nodeUseDisable.gameObject.SetActive(false);
            }
            
            var sp = ResManager.Instance.Load<Sprite>(iconStr);
            _spriteIcon.sprite = sp;
            _spriteIcon.SetNativeSize();
        }

        protected override void OnBind()
        {
            _nodeContent = transform.Find("Content") as RectTransform;
            _labelName = _nodeContent.Find("LabelName").GetComponent<Text>();
            _spriteIcon = _nodeContent.Find("Sprite").GetComponent<Image>();

            _nodeUse = _nodeContent.Find("BtnUse") as RectTransform;
            _nodeUseDisable = _nodeContent.Find("BtnUsing") as RectTransform;
            _btnUse = _nodeUse.GetComponent<Button>();
            _btnUse.onClick.AddListener(() => OnDetailClick());

            _nodeBg = _nodeContent.Find("Bg") as RectTransform;
            PointerDownUpAdapter pub = _nodeBg.gameObject.AddComponent<PointerDownUpAdapter>();
            // The handlers read the _data field when pressed, so they see the card from the latest
            // UpdateData; holding opens DetailGlove and releasing closes it.
            pub.onPointerDown = delegate (UnityEngine.EventSystems.PointerEventData eventData)
            {
                var bundle = new Bundle();
                bundle.ObjectValue = _data;
                ModuleManager.Instance.OpenModule("DetailGlove", bundle);
            };

            pub.onPointerUp = delegate (UnityEngine.EventSystems.PointerEventData eventData)
            {
                ModuleManager.Instance.CloseModule("DetailGlove");
            };

        }


        void OnDetailClick()
        {
            if (presenter != null)
            {
                presenter.OnGloveUse(index, _data);
            }
        }
    }
}
