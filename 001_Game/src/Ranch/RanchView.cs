/*
 * Main ranch screen. It shows coin, red stone and food counts and forwards button clicks to an
 * IRanchPresenter. It also hosts a scrolling adoption list inside a panel that slides in from the
 * right, and plays animal gain icons that fly to the warehouse button. The constructor looks up
 * every node by path and wires the listeners. Each listener checks for a presenter first, so
 * clicks before BindPresenter do nothing. AdoptListAdapter supplies list rows from the data passed
 * to SetAdoptData and routes row clicks back to the presenter.
 */
using System.Collections.Generic;
using DG.Tweening;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Ranch
{
    public class RanchView : UIView
    {
        private IRanchPresenter _presenter;

        private Text _labelCoin;
        private Text _labelRedStone;
        private Transform _nodeAdoptView;
        private RectTransform _nodeAdoptViewRoot;
        private Button _btnAdoptClose;
        private List<AdoptItem> _adoptItems = new List<AdoptItem>();
        /// <summary>
        /// The warehouse button's Sign child; it is public, so code outside this class can reach
        /// it.
        /// </summary>
        public GameObject _nodeSign;
        /// <summary>
        /// Vertical list view driven by _adoptListAdapter; the paging methods move its ScrollView
        /// content directly.
        /// </summary>
        private Game.Common.UI.UIVerticalView<AdoptListItem> _adoptListView;
        private AdoptListAdapter _adoptListAdapter;
        private AnimalGainEffect _gainEffect;
        private Button _btnFood;
        private Text _textFood;


        private Text _toggleText;

        public RanchView(RectTransform transform) : base(transform)
        {
            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnCloseClick();
                }
            });

            var btnCoin = this.transform.Find("Content/UserInfo/Coin").GetComponent<Button>();
            btnCoin.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnCoinAddClick();
                }
            });

            var btnRedStone = this.transform.Find("Content/UserInfo/RedStone").GetComponent<Button>();
            btnRedStone.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnRedStoneAddClick();
                }
            });

            var btnWarehouse = this.transform.Find("Content/BtnWarehouse").GetComponent<Button>();
            btnWarehouse.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnWarehouseClick();
                }
            });
            _nodeSign = btnWarehouse.transform.Find("Sign").gameObject;

            var btnGoods = this.transform.Find("Content/BtnGoods").GetComponent<Button>();
            btnGoods.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnGoodsClick();
                }
            });

            var btnRule = this.transform.Find("Content/BtnRule").GetComponent<Button>();
            btnRule.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnRuleClick();
                }
            });

            _btnAdoptClose = this.transform.Find("Content/AdoptView/BtnClose").GetComponent<Button>();
            _btnAdoptClose.onClick.AddListener(OnAdoptViewClose);

            var btnToggle = this.transform.Find("Content/AdoptView/Root/BtnToggle").GetComponent<Button>();
            btnToggle.onClick.AddListener(OnAdoptViewToggle);

            var btnLeft = this.transform.Find("Content/AdoptView/Root/BtnLeft").GetComponent<Button>();
            btnLeft.onClick.AddListener(() =>
            {
                SetAdoptListPagePre();
            });

            var btnRight = this.transform.Find("Content/AdoptView/Root/BtnRight").GetComponent<Button>();
            btnRight.onClick.AddListener(() =>
            {
                SetAdoptListPageNext();
            });


            _nodeAdoptView = this.transform.Find("Content/AdoptView");
            _nodeAdoptViewRoot = this.transform.Find("Content/AdoptView/Root") as RectTransform;

            _labelCoin = this.transform.Find("Content/UserInfo/Coin/TextValue").GetComponent<Text>();
            _labelRedStone = this.transform.Find("Content/UserInfo/RedStone/TextValue").GetComponent<Text>();
            _toggleText = this.transform.Find("Content/AdoptView/Root/BtnToggle/Text").GetComponent<Text>();

            // A MonoBehaviourAdapter is added to the scroll view object and handed to the list
            // view before the list adapter is set.
            var monoAdapter = this.transform.Find("Content/AdoptView/Root/ScrollView/").gameObject.AddComponent<MonoBehaviourAdapter>();

            _adoptListView = new UIVerticalView<AdoptListItem>();
            _adoptListView.InitMonoAdapter(monoAdapter);
            _adoptListAdapter = new AdoptListAdapter();
            _adoptListView.SetListAdapter(_adoptListAdapter);

            // The adoption panel starts off-screen to the right with its close button hidden.
            SetAdoptViewVisible(false);

            var node = this.transform.Find("Content/NodeEffect");
            _gainEffect = new AnimalGainEffect(node);
            // Gain icons fly to the warehouse button's position.
            _gainEffect.SetEndPositionNode(btnWarehouse.transform);

            _btnFood = transform.Find("Content/Map/Content/Food").GetComponent<Button>();
            _btnFood.onClick.AddListener(()=>
            {
                if (_presenter != null)
                {
                    _presenter.OnFoodClick();
                }
            });
            _textFood = _btnFood.transform.Find("TextCount").GetComponent<Text>();
        }

        /// <summary>
        /// The adapter gets the same presenter, so row clicks reach it as well.
        /// </summary>
        public void BindPresenter(IRanchPresenter presenter)
        {
            _presenter = presenter;
            _adoptListAdapter.SetPresenter(presenter);
        }

        public void SetFood(int food)
        {
            _textFood.text = food.ToString();
        }

        public void SetCoin(int coin)
        {
            _labelCoin.text = coin.ToString();
        }

        public void SetRedStone(int count)
        {
            _labelRedStone.text = count.ToString();
        }

        public void ShowGainEffect(int animalNo, Vector3 worldPosition)
        {
            _gainEffect.ShowEffect(animalNo, worldPosition);
        }

        /// <summary>
        /// A null item hides the slot; otherwise the slot's name and adopt icon are filled in and
        /// it is shown.
        /// </summary>
        public void SetAdoptItem(int index, AnimalItem item)
        {
            var _adoptItem = _adoptItems[index];
            if (item != null)
            {
                _adoptItem.transform.gameObject.SetActive(true);
                _adoptItem.labelName.text = item.AnimalName.ToString();
                var iconPath = IconUtil.GetAnimalAdoptIcon(item.AnimalNo);
                var iconAsset = Manager<ResManager>.Instance.Load<Sprite>(iconPath);
                _adoptItem.spriteIcon.sprite = iconAsset;
            }
            else
            {
                _adoptItem.transform.gameObject.SetActive(false);
            }
        }

        public void SetAdoptListPageNext()
        {
            // StopMovement clears scroll inertia, so leftover velocity does not carry the content
            // past the new position.
            _adoptListView.ScrollView.StopMovement();
            var oldPosition = _adoptListView.ScrollView.content.localPosition;
            // Slots are 130 units wide, and the content x is measured past half the viewport
            // width. Example: with a 600-wide viewport and content x of -560, (560 - 300) / 130 =
            // 2, so the page is 3 and the new x is -300 - 390 = -690.
            var pageIndex = Mathf.CeilToInt((-oldPosition.x - 0.5f * _adoptListView.ScrollView.viewport.rect.width) / 130) + 1;
            var newX = -0.5f * _adoptListView.ScrollView.viewport.rect.width - (130 * pageIndex);
            Vector3 newPosition = new Vector3(newX, 0);
            _adoptListView.ScrollView.content.localPosition = newPosition;
        }

        public void SetAdoptListPagePre()
        {
            _adoptListView.ScrollView.StopMovement();
            var oldPosition = _adoptListView.ScrollView.content.localPosition;
            // Same measure, rounded down and stepped back one. From content x -560 with a 600-wide
            // viewport, the page is 1 and the new x is -430.
            var pageIndex = Mathf.FloorToInt((-oldPosition.x - 0.5f * _adoptListView.ScrollView.viewport.rect.width) / 130) - 1;
            var newX = -0.5f * _adoptListView.ScrollView.viewport.rect.width - (130 * pageIndex);
            Vector3 newPosition = new Vector3(newX, 0);
            _adoptListView.ScrollView.content.localPosition = newPosition;
        }

        /// <summary>
        /// The data is replaced before Refresh so the list view re-reads the count and the rows.
        /// </summary>
        public void SetAdoptData(List<AnimalItem> data)
        {
            _adoptListAdapter.SetData(data);
            _adoptListView.Refresh();
        }

        /// <summary>
        /// Places the panel at once with no tween; the visible position here has x 0, which differs
        /// from the end point ShowAdoptView tweens to.
        /// </summary>
        public void SetAdoptViewVisible(bool visible)
        {
            var parent = _nodeAdoptViewRoot.parent as RectTransform;
            if (visible)
            {
                _btnAdoptClose.transform.gameObject.SetActive(true);
                Vector3 endPosition = new Vector3(0, -parent.rect.height * 0.5f);
                _nodeAdoptViewRoot.localPosition = endPosition;
            }
            else
            {
                _btnAdoptClose.transform.gameObject.SetActive(false);
                // The hidden x is half the parent width plus half the panel width, the same
                // off-screen point that HideAdoptView moves to.
                Vector3 endPosition = new Vector3(parent.rect.width * 0.5f + _nodeAdoptViewRoot.rect.width * 0.5f,
                    -_nodeAdoptViewRoot.rect.height * 0.5f);
                _nodeAdoptViewRoot.localPosition = endPosition;
            }
        }

        private void OnAdoptViewClose()
        {
            HideAdoptView();
        }

        private void OnAdoptViewToggle()
        {
            var parent = _nodeAdoptViewRoot.parent as RectTransform;
            // The open end x is half the parent width minus half the panel width, and the hidden x
            // is half plus half, so an x below half the parent width counts as open. Example:
            // parent 1280, panel 400 gives open 440, hidden 840 and threshold 640.
            if (_nodeAdoptViewRoot.localPosition.x < parent.rect.width * 0.5f)
            {
                HideAdoptView();
            }
            else
            {
                ShowAdoptView();
            }
        }

        public void ShowAdoptView()
        {
            // DOKill(true) completes any running slide first, so the new slide starts from that
            // slide's end point rather than partway.
            _nodeAdoptViewRoot.DOKill(true);
            // The outer AdoptView node is activated here; HideAdoptView never deactivates it.
            _nodeAdoptView.gameObject.SetActive(true);
            var parent = _nodeAdoptViewRoot.parent as RectTransform;
            Vector3 endPosition = new Vector3(parent.rect.width * 0.5f - _nodeAdoptViewRoot.rect.width * 0.5f,
                -_nodeAdoptViewRoot.rect.height * 0.5f, 0);

            Vector3 vPoint2 = _nodeAdoptViewRoot.localPosition;
            var mDistance = (endPosition - vPoint2).magnitude;
            const float mSpeed = 600;
            // Duration is distance divided by 600 units per second, so the speed stays constant;
            // moving 400 units takes about 0.67 s.
            var mDuration = mDistance / mSpeed;

            // The close button appears as soon as the slide-in starts, whereas HideAdoptView turns
            // it off only when the slide-out finishes.
            _btnAdoptClose.transform.gameObject.SetActive(true);
            _nodeAdoptViewRoot.DOLocalMove(endPosition, mDuration);
            BtnToggleTextChange(false);
        }

        public void HideAdoptView()
        {
            _nodeAdoptViewRoot.DOKill(true);
            var parent = _nodeAdoptViewRoot.parent as RectTransform;
            Vector3 endPosition = new Vector3(parent.rect.width * 0.5f + _nodeAdoptViewRoot.rect.width * 0.5f,
                -_nodeAdoptViewRoot.rect.height * 0.5f, 0);

            Vector3 vPoint2 = _nodeAdoptViewRoot.localPosition;
            var mDistance = (endPosition - vPoint2).magnitude;
            const float mSpeed = 600;
            var mDuration = mDistance / mSpeed;
            _nodeAdoptViewRoot.DOLocalMove(endPosition, mDuration).OnComplete(() =>
            {
                _btnAdoptClose.transform.gameObject.SetActive(false);
            });

            BtnToggleTextChange(true);
        }

        /// <summary>
        /// true sets the label for opening the panel, false the label for going back.
        /// </summary>
        public void BtnToggleTextChange(bool isHide)
        {
            if (isHide)
            {
                _toggleText.text = "领养宠物";
            }

            else
            {
                _toggleText.text = "返回";
            }
        }
    }

    public class AdoptListAdapter : IUIListAdapter<AdoptListItem>
    {
        private List<AnimalItem> _data;
        /// <summary>
        /// Presenter that receives the index of a clicked row.
        /// </summary>
        private IRanchPresenter presenter;

        public AdoptListAdapter()
        {
        }

        public void SetData(List<AnimalItem> data)
        {
            _data = data;
        }

        public void SetPresenter(IRanchPresenter presenter)
        {
            this.presenter = presenter;
        }

        /// <summary>
        /// Null data counts as an empty list.
        /// </summary>
        public int GetElementCount()
        {
            if (_data == null)
            {
                return 0;
            }

            return _data.Count;
        }

        /// <summary>
        /// Each bound element gets one click listener here; element.index is read when the click
        /// happens, not when the listener is added.
        /// </summary>
        public AdoptListItem OnElementBind(RectTransform transform)
        {
            var element = new AdoptListItem();
            element.Init(transform);
            element.btn.onClick.AddListener(() => { OnItemClick(element); });
            return element;
        }

        public void OnElementRepaint(int index, AdoptListItem element)
        {
        }

        public void OnElementUpdate(int index, AdoptListItem element)
        {
            // Expects an index within the current data; the row is shown and filled with the
            // animal name and adopt icon.
            var data = _data[index];
            element.transform.gameObject.SetActive(true);
            element.labelName.text = data.AnimalName.ToString();
            var iconPath = IconUtil.GetAnimalAdoptIcon(data.AnimalNo);
            var iconAsset = Manager<ResManager>.Instance.Load<Sprite>(iconPath);
            element.spriteIcon.sprite = iconAsset;
        }

        private void OnItemClick(AdoptListItem element)
        {
            if (presenter != null)
            {
                presenter.OnAdoptItemClick(element.index);
            }
        }
    }

    public class AdoptListItem : UIListElement
    {
        public Button btn;
        public Text labelName;
        public Image spriteIcon;

        public AdoptListItem()
        {
        }

        protected override void OnBind()
        {
            // Child lookups by name: Button, LabelName and Sprite.
            btn = transform.Find("Button").GetComponent<Button>();
            labelName = transform.Find("LabelName").GetComponent<Text>();
            spriteIcon = transform.Find("Sprite").GetComponent<Image>();
        }
    }

    /// <summary>
    /// Fixed slot filled by SetAdoptItem; unlike AdoptListItem, its Button sits on the root object
    /// itself.
    /// </summary>
    public class AdoptItem
    {
        public Transform transform;
        public Button btn;
        public Text labelName;
        public Image spriteIcon;

        public AdoptItem(Transform transform)
        {
            this.transform = transform;
            btn = this.transform.GetComponent<Button>();
            labelName = transform.Find("LabelName").GetComponent<Text>();
            spriteIcon = transform.Find("Sprite").GetComponent<Image>();
        }
    }
}
