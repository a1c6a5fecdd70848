/*
 * Wires the farm screen and its steal and steal-record popups to an IFarmPresenter. FarmView looks
 * up its scene nodes once in its constructor and clones nine farmland plots and a page of seed
 * slots from templates. Plot, seed-slot and most button events go to the presenter with the slot
 * index; the seed panel's toggle and close buttons act locally. The presenter drives the view back
 * through setters such as SetSeedItem, ShowSeedView and ShowGainLog. StealView and StealRecordView
 * each hand a data list to a UIGridListView through an adapter that counts, binds and fills the
 * list rows.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Framework.Core.UI;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using FarmData = Game.Common.FarmData;

namespace Game.FarmModule
{
    public class FarmView : UIView
    {
        /// <summary>
        /// 已经显示过收获条
        /// </summary>
        public bool _isAlreadyShowGains = false;
        /// <summary>
        /// Null until BindPresenter runs. The constructor's top-level buttons check it, but plot
        /// and seed-slot callbacks call it directly, so it must be bound before those are touched.
        /// </summary>
        private IFarmPresenter presenter;
        private Transform _nodeSeedView;
        private RectTransform _nodeSeedViewRoot;
        private Transform _transformScrollView;
        private Button _btnInvestigate;
        private Button _btnNextPlayer;
        private Button _seedViewBtnClose;
        private Transform _nodeMoveRoot;
        private Image _spriteSeedMove;
        private ExpEffect _expEffect;
        private GainEffect _gainEffect;
        private Transform _transformGainLog;
        /// <summary>
        /// Local position of the seed panel root in its hidden state. It is captured in the
        /// constructor right after SetSeedViewVisible(false), and the BtnSeed toggle compares
        /// against it to decide whether to open or close.
        /// </summary>
        private Vector3 _seedViewStartPosition;
        /// <summary>
        /// One entry per plot in Pos0 to Pos8 order, so a list index matches the index passed to
        /// the presenter.
        /// </summary>
        public List<FarmlandItem> farmlandItems = new List<FarmlandItem>();
        private List<SeedItem> _seedItems = new List<SeedItem>();
        /// <summary>
        /// Number of seed slots built in the constructor; SetSeedItem accepts indexes 0 to
        /// seedPageItemCount - 1.
        /// </summary>
        public int seedPageItemCount;
        private GameObject _effectRoot;
        /// <summary>
        /// The Sign child of the warehouse button, public so other code can toggle it.
        /// </summary>
        public GameObject _nodeSign;
        public GameObject _stealRecordSign;

        public FarmView(RectTransform transform, IFarmViewPresenter viewPresenter) : base(transform)
        {
            // A MeshRenderer is not ordered by UI sibling order, so this one gets an explicit
            // sorting order of 3 within its sorting layer.
            MeshRenderer _animMeshRenderer = this.transform.Find("Content/Map/Content/EffectRoot/Effect1/hemian/hemian").GetComponent<MeshRenderer>();
            _animMeshRenderer.sortingOrder = 3;

            _effectRoot = transform.Find("Content/Map/Content/EffectRoot").gameObject;

            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            // Each top-level button forwards to the presenter only when one is bound, so taps
            // before BindPresenter do nothing.
            btnClose.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnCloseClick();
                }
            });

            var btnVideo = this.transform.Find("Content/BtnVideo").GetComponent<Button>();
            btnVideo.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnBtnVideoClick();
                }
            });

            var btnWarehouse = this.transform.Find("Content/Menu/BtnWarehouse").GetComponent<Button>();
            btnWarehouse.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnWarehouseClick();
                }
            });
            this._nodeSign = btnWarehouse.transform.Find("Sign").gameObject;

            var btnSteal = this.transform.Find("Content/Menu/BtnSteal").GetComponent<Button>();
            btnSteal.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnStealClick();
                }
            });

            var btnStealRecord = this.transform.Find("Content/Menu/BtnStealRecord").GetComponent<Button>();
            btnStealRecord.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnStealRecordClick();
                }
            });
            this._stealRecordSign = btnStealRecord.transform.Find("Sign").gameObject;
            // The steal-record badge starts hidden until other code activates it.
            this._stealRecordSign.SetActive(false);

            var btnBuySeed = this.transform.Find("Content/SeedView/Root/BtnToggle").GetComponent<Button>();
            btnBuySeed.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnBuySeedClick();
                }
            });


            var btnSeedLeft = this.transform.Find("Content/SeedView/Root/BtnLeft").GetComponent<Button>();
            btnSeedLeft.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnSeedPagePre();
                }
            });
            var btnSeedRight = this.transform.Find("Content/SeedView/Root/BtnRight").GetComponent<Button>();
            btnSeedRight.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnSeedPageNext();
                }
            });

            _btnNextPlayer = this.transform.Find("Content/BottomMenu/BtnNext").GetComponent<Button>();
            _btnNextPlayer.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnNextPlayerClick();
                }
            });

            _btnInvestigate = this.transform.Find("Content/BottomMenu/BtnInvestigate").GetComponent<Button>();
            _btnInvestigate.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnInvestigateClick();
                }
            });

            var _handRoot = this.transform.Find("Content/Map/Content/FarmlandRoot/HandRoot");
            var _transformGround = this.transform.Find("Content/Map/Content/FarmlandRoot/Ground");
            // Ground is only a template: it stays hidden, and the nine plots are active copies of
            // it.
            _transformGround.gameObject.SetActive(false);
            // One plot per PosN marker, Pos0 to Pos8; each marker must exist because Find's result
            // is used directly.
            for (int i = 0; i < 9; i++)
            {
                // Copies the loop variable so each closure keeps its own plot index. A C# for loop
                // shares one variable across iterations, so capturing i directly would make every
                // plot report 9.
                var index = i;
                var _transformPos = this.transform.Find("Content/Map/Content/FarmlandRoot/Pos" + i);
                var ground = GameObject.Instantiate(_transformGround);
                ground.gameObject.SetActive(true);
                ground.SetParent(_transformGround.parent);
                ground.localScale = _transformGround.localScale;
                ground.localPosition = _transformPos.localPosition;
                // Each clone moves to the front of the sibling list, so the plots draw beneath the
                // other children of FarmlandRoot.
                ground.SetAsFirstSibling();

                var farmland = new FarmlandItem(ground);
                farmland.SetHandRoot(_handRoot);
                farmlandItems.Add(farmland);
                // All plot buttons except unlock and gain-all route to OnFarmlandClick with the
                // same index.
                farmland.btn.onClick.AddListener(() =>
                {
                    presenter.OnFarmlandClick(index);
                });
                farmland.viewPresenter = viewPresenter;
                farmland.btnCrop.onClick.AddListener(() => presenter.OnFarmlandClick(index));
                farmland.btnUnlock.onClick.AddListener(() => presenter.OnFarmlandUnlockClick(index));
                farmland.btnGains.onClick.AddListener(() => presenter.OnFarmlandClick(index));
                farmland.btnSteal.onClick.AddListener(() => presenter.OnFarmlandClick(index));
                farmland.btnGainsAll.onClick.AddListener(() => presenter.OnFarmlandGainsAllClick(index));

            }
            // Runs after all clones are inserted at the front, so the hand draws above every plot.
            _handRoot.SetAsLastSibling();

            _nodeSeedView = this.transform.Find("Content/SeedView");
            _nodeSeedViewRoot = this.transform.Find("Content/SeedView/Root") as RectTransform;
            // Order matters here: the panel is first snapped to its hidden spot, and that position
            // is then recorded as the start position used by the BtnSeed toggle.
            SetSeedViewVisible(false);
            _seedViewStartPosition = _nodeSeedViewRoot.localPosition;


            var btnSeed = this.transform.Find("Content/SeedView/Root/BtnSeed").GetComponent<Button>();
            btnSeed.onClick.AddListener(() =>
            {
                // A match with the hidden position means the panel is closed, so the tap opens it.
                // Any other position, including one partway through a slide, closes it. Unity's
                // Vector3 equality tolerates tiny float error.
                if (_seedViewStartPosition == _nodeSeedViewRoot.localPosition)
                {
                    ShowSeedView();
                }
                else
                {
                    HideSeedView();
                }

            });
            _transformScrollView = this.transform.Find("Content/SeedView/Root/ScrollView");
            _seedViewBtnClose = this.transform.Find("Content/SeedView/BtnClose").GetComponent<Button>();
            _seedViewBtnClose.onClick.AddListener(OnSeedViewClose);

            _nodeMoveRoot = this.transform.Find("Content/SeedView/MoveRoot");
            _spriteSeedMove = this.transform.Find("Content/SeedView/MoveRoot/Sprite").GetComponent<Image>();

            var _transformLayout = this.transform.Find("Content/SeedView/Root/ScrollView/Viewport/Content") as RectTransform;
            // The first child of the content node is the slot template; it becomes slot 0 and is
            // cloned for the other slots.
            var _template = _transformLayout.GetChild(0) as RectTransform;
            var _verticalLayoutGroup = _transformLayout.GetComponent<VerticalLayoutGroup>();
            // Slots per page = usable height / slot height, truncated. For example, content 600
            // high with padding 10 and 10 and a 116-high template gives 580 / 116 = 5 slots.
            // Spacing is not subtracted here.
            seedPageItemCount = (int)((_transformLayout.rect.height - _verticalLayoutGroup.padding.top - _verticalLayoutGroup.padding.bottom) / _template.rect.height);
            for (int i = 0; i < seedPageItemCount; i++)
            {
                RectTransform _transformItem = null;
                if (i == 0)
                {
                    _transformItem = _template;
                }
                else
                {
                    _transformItem = GameObject.Instantiate(_template);
                    _transformItem.SetParent(_transformLayout);
                    _transformItem.localScale = _template.localScale;
                }

                var _seedItem = new SeedItem(_transformItem);
                _seedItems.Add(_seedItem);

                // Positions are computed by hand from the layout group's padding and spacing,
                // measured from the content's vertical centre: slot i sits at height/2 - (top +
                // slotHeight*(i + 0.5) + spacing*i). With height 600, top 10, slot 116 and spacing
                // 4, slot 0 is at 232 and slot 1 at 112.
                var pos = (_transformLayout.rect.height * 0.5f) - (_verticalLayoutGroup.padding.top + (_template.rect.height * (i + 0.5)) + (_verticalLayoutGroup.spacing * i));
                var posX = 0f;
                _seedItem.transform.localPosition = new Vector3(posX, (float)pos);
                var index = i;


                // Drag callbacks pass only the slot index and the raw pointer data to the
                // presenter.
                _seedItem.pointerDragAdapter.onBeginDrag = (eventData) =>
                {
                    presenter.OnSeedItemTouchStart(index, eventData);
                };
                _seedItem.pointerDragAdapter.onDrag = (eventData) =>
                {
                    presenter.OnSeedItemTouchMove(index, eventData);
                };
                _seedItem.pointerDragAdapter.onEndDrag = (eventData) =>
                {
                    presenter.OnSeedItemTouchEnd(index, eventData);
                };
            }

            var _transformEffectEffectRoot = this.transform.Find("Content/Map/Content/FarmlandEffect");
            _expEffect = new ExpEffect(_transformEffectEffectRoot);

            var _transformEffectGains = this.transform.Find("Content/GainEffect");
            _gainEffect = new GainEffect(_transformEffectGains);
            // Harvest icons fly toward the warehouse button.
            _gainEffect.SetEndPositionNode(btnWarehouse.transform);


            _transformGainLog = this.transform.Find("Content/GainLog/Content/NodeLog");
            // NodeLog is a hidden template that ShowGainLog clones for each entry.
            _transformGainLog.gameObject.SetActive(false);
        }

        public void SetEffectActive(bool active)
        {
            _effectRoot.SetActive(active);
        }

        public void BindPresenter(IFarmPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void ShowEffect(int exp, Vector3 worldPosition)
        {
            _expEffect.ShowEffect(exp, worldPosition);
        }

        public void ShowGainEffect(int cropNo, int cropCount, Vector3 worldPosition)
        {
            _gainEffect.ShowEffect(cropNo, cropCount, worldPosition);
        }

        /// <summary>
        /// Adds one harvest log line by cloning the hidden NodeLog template beside it and placing
        /// the clone last among its siblings, with the count shown as, for example, "+3". After a 4
        /// s delay it fades over 1 s and then destroys itself, so each entry lives about 5 s.
        /// </summary>
        public void ShowGainLog(string cropName, int cropCount)
        {
            var nodeLog = UnityEngine.Object.Instantiate(_transformGainLog);
            nodeLog.gameObject.SetActive(true);
            var _canvasGroup = nodeLog.GetComponent<CanvasGroup>();
            var _labelCrop = nodeLog.Find("LabelCrop").GetComponent<Text>();
            var _labelCount = nodeLog.Find("LabelCount").GetComponent<Text>();
            nodeLog.SetParent(_transformGainLog.transform.parent);
            nodeLog.localScale = _transformGainLog.transform.localScale;
            nodeLog.localPosition = _transformGainLog.transform.localPosition;
            nodeLog.SetAsLastSibling();
            _labelCrop.text = cropName;
            _labelCount.text = string.Format("+{0}", cropCount);

            _canvasGroup.DOFade(0, 1).SetDelay(4).OnComplete(() =>
            {
                UnityEngine.Object.Destroy(nodeLog.gameObject);
            });
        }

        public void SetBtnNextPlayerActive(bool active)
        {
            _btnNextPlayer.transform.gameObject.SetActive(active);
        }

        public void SetBtnInvestigateActive(bool active)
        {
            _btnInvestigate.transform.gameObject.SetActive(active);
        }

        /// <summary>
        /// Fills a slot with the item's count, crop name and seed icon, or hides the slot when item
        /// is null. ItemID must match a CropNo in the cached CropConfig, because the name is read
        /// from the match without a check.
        /// </summary>
        public void SetSeedItem(int index, Item item)
        {
            var _item = _seedItems[index];
            if (item != null)
            {
                _item.transform.gameObject.SetActive(true);
                _item.labelCount.text = item.ItemCount.ToString();
                var list = CacheManager.GetData<CropConfig>().data;
                var cropItem = list.Find((x) => { return x.CropNo == item.ItemID; });
                _item.labelName.text = cropItem.CropName;
                var adress = IconUtil.GetSeedIcon(item.ItemID);
                var sprite = Manager<ResManager>.Instance.Load<UnityEngine.Sprite>(adress);
                _item.sprite.sprite = sprite;
            }
            else
            {
                _item.transform.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Snaps the panel into place without animation. Both positions share the same y and differ
        /// in x by exactly the root's width, so showing and hiding slide the panel sideways by its
        /// own width.
        /// </summary>
        public void SetSeedViewVisible(bool visible)
        {
            var _parent = _nodeSeedViewRoot.parent as RectTransform;
            if (visible)
            {
                var posShow = new Vector3((_parent.rect.width * 0.5f) - (_nodeSeedViewRoot.rect.width * 0.5f), -_nodeSeedViewRoot.rect.height * 0.5f, 0);
                _nodeSeedViewRoot.localPosition = posShow;
            }
            else
            {
                var posHide = new Vector3((_parent.rect.width * 0.5f) + _nodeSeedViewRoot.rect.width * 0.5f, -_nodeSeedViewRoot.rect.height * 0.5f, 0);
                _nodeSeedViewRoot.localPosition = posHide;
            }

        }

        /// <summary>
        /// Besides sliding the panel away, this cancels a seed drag in progress: if the floating
        /// seed is visible, it is hidden and every plot's plant sign is cleared.
        /// </summary>
        private void OnSeedViewClose()
        {
            HideSeedView();
            if (GetMoveRootActive())
            {
                SetMoveRootActive(false);

                for (int i = 0; i < farmlandItems.Count; i++)
                {
                    var farmLandItem = farmlandItems[i];
                    farmLandItem.HidePlantSign();
                }
            }
        }

        /// <summary>
        /// Slides the panel to the shown position at 600 units per second, so the duration scales
        /// with distance; from 300 units away it takes 0.5 s. DOKill(true) first completes any
        /// running slide, so the move starts from that slide's end. The close button appears only
        /// when the slide finishes. This posts change.effect with -1, and HideSeedView posts 1.
        /// </summary>
        public void ShowSeedView()
        {
            var _bundle = new Bundle();
            _bundle.IntValue = -1;
            EventManager.Post("change.effect", _bundle);
            _nodeSeedViewRoot.DOKill(true);
            _nodeSeedView.gameObject.SetActive(true);
            var _parent = _nodeSeedViewRoot.parent as RectTransform;
            var posShow = new Vector3((_parent.rect.width * 0.5f) - (_nodeSeedViewRoot.rect.width * 0.5f), -_nodeSeedViewRoot.rect.height * 0.5f, 0);
            var v1 = _nodeSeedViewRoot.localPosition;
            var moveDis = (posShow - v1).magnitude;
            var moveTime = moveDis / 600.0f;
            _nodeSeedViewRoot.DOLocalMove(posShow, moveTime).OnComplete(
               () =>
               {
                   _seedViewBtnClose.gameObject.SetActive(true);
               }
           );
        }

        /// <summary>
        /// Mirrors ShowSeedView toward the hidden position at the same speed. The close button is
        /// hidden only once the slide ends, so it stays usable while the panel slides out.
        /// </summary>
        public void HideSeedView()
        {
            var _bundle = new Bundle();
            _bundle.IntValue = 1;
            EventManager.Post("change.effect", _bundle);
            _nodeSeedViewRoot.DOKill(true);
            var _parent = _nodeSeedViewRoot.parent as RectTransform;
            var posHide = new Vector3((_parent.rect.width * 0.5f) + _nodeSeedViewRoot.rect.width * 0.5f, -_nodeSeedViewRoot.rect.height * 0.5f, 0);
            var v1 = _nodeSeedViewRoot.localPosition;
            var moveDis = (posHide - v1).magnitude;
            var moveTime = moveDis / 600.0f;
            _nodeSeedViewRoot.DOLocalMove(posHide, moveTime).OnComplete(
               () =>
               {
                   _seedViewBtnClose.gameObject.SetActive(false);
               }
           );
        }

        /// <summary>
        /// Exposes the seed scroll view so other code can reparent it;
        /// RevertSeedScrollViewFromGuide puts it back under the panel root.
        /// </summary>
        public Transform GetSeedScrollView()
        {
            return _transformScrollView;
        }

        /// <summary>
        /// SetParent keeps the world position by default, so the scroll view returns under the root
        /// without jumping on screen.
        /// </summary>
        public void RevertSeedScrollViewFromGuide()
        {
            _transformScrollView.SetParent(_nodeSeedViewRoot);
        }

        public void SetMoveRootActive(bool active)
        {
            _nodeMoveRoot.gameObject.SetActive(active);
        }

        /// <summary>
        /// Serves as the flag for whether a seed drag is showing its floating icon, as
        /// OnSeedViewClose uses it.
        /// </summary>
        public bool GetMoveRootActive()
        {
            return _nodeMoveRoot.gameObject.activeSelf;
        }

        public void SetMoveSeedSprite(Sprite sprite)
        {
            _spriteSeedMove.sprite = sprite;
        }

        /// <summary>
        /// Converts a world point into MoveRoot's local space so the floating seed is drawn at that
        /// point.
        /// </summary>
        public void UpdateMoveSeedPosition(Vector3 worldPosition)
        {
            var localPosition = _nodeMoveRoot.InverseTransformPoint(worldPosition);
            _spriteSeedMove.transform.localPosition = localPosition;
        }
    }

    /// <summary>
    /// Popup listing steal log entries; its list widget is created on the first BindData call.
    /// </summary>
    public class StealRecordView : UIView
    {
        private IFarmPresenter presenter;
        private UIGridListView<RecordListItem> _listWidgetRecord;
        private RecordListAdapter _recordListAdapter;
        public StealRecordView(RectTransform transform) : base(transform)
        {
            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            // Closing hides the popup and posts change.effect with 1, the same value HideSeedView
            // posts.
            btnClose.onClick.AddListener(() =>
            {
                this.OnCloseClick();
                var _bundle = new Bundle();
                _bundle.IntValue = 1;
                EventManager.Post("change.effect", _bundle);
            });
        }

        public void BindPresenter(IFarmPresenter presenter)
        {
            this.presenter = presenter;
        }

        /// <summary>
        /// The first call adds a MonoBehaviourAdapter to the scroll view and creates the list and
        /// its adapter. Later calls reuse them, so the component is added once. Every call swaps in
        /// the new list reference and repaints.
        /// </summary>
        public void BindData(List<FarmData.LogStealCrop> stealableData)
        {
            if (_listWidgetRecord == null)
            {
                MonoBehaviourAdapter mono = (this.transform.Find("Content/ScrollView").gameObject).AddComponent<MonoBehaviourAdapter>();
                this._listWidgetRecord = new UIGridListView<RecordListItem>();
                this._listWidgetRecord.InitMonoAdapter(mono);
                _recordListAdapter = new RecordListAdapter();
                this._listWidgetRecord.SetListAdapter(_recordListAdapter);
            }
            this._recordListAdapter.SetData(stealableData);
            this._listWidgetRecord.Repaint();
        }

        /// <summary>
        /// Does nothing until BindData has created the list.
        /// </summary>
        public void RefreshData()
        {
            if (this._listWidgetRecord != null)
            {
                this._listWidgetRecord.Refresh();
            }
        }

        private void OnCloseClick()
        {
            Hide();
        }
    }

    /// <summary>
    /// Feeds steal log entries to the grid list: the count comes from the stored list, rows are
    /// created in OnElementBind and filled in OnElementUpdate.
    /// </summary>
    public class RecordListAdapter : IUIListAdapter<RecordListItem>
    {
        private List<FarmData.LogStealCrop> _data;
        public RecordListAdapter()
        {

        }

        public void SetData(List<FarmData.LogStealCrop> data)
        {
            // Stores the caller's list reference, so later changes to that list show up on the
            // next refresh.
            this._data = data;
        }

        public int GetElementCount()
        {
            // A null list counts as empty, so the widget can be drawn before any data is set.
            return _data == null ? 0 : _data.Count;
        }

        public RecordListItem OnElementBind(RectTransform transform)
        {
            var _com = new RecordListItem();
            _com.Init(transform);
            return _com;
        }

        public void OnElementRepaint(int index, RecordListItem element)
        {
        }

        public void OnElementUpdate(int index, RecordListItem element)
        {
            // Relies on index being below GetElementCount().
            element.UpdateData(_data[index]);
        }
    }

    public class RecordListItem : UIListElement
    {
        private Text _labelCoin;
        private Text _labelTime;
        private Text _labelName;
        private Text _labelCount;
        private Image _spriteFineCrop;
        private Image _spriteStealCrop;
        private Transform _nodeFine;
        private Transform _nodeSteal;

        public RecordListItem()
        {
        }

        /// <summary>
        /// Fills one row, shown either as a fine with the Remain value as coins or as a theft with
        /// the crop count. Both crop images get the same icon, so either layout shows the right
        /// crop.
        /// </summary>
        public void UpdateData(FarmData.LogStealCrop data)
        {
            _labelName.text = data.ThiefName;
            _labelTime.text = data.LogTime.ToString("yyyy-MM-dd HH:mm:ss");
            _labelCount.text = string.Format("{0}", data.CropCount);
            var sprite = Manager<ResManager>.Instance.Load<Sprite>(IconUtil.GetCropIcon(data.CropNo));
            _spriteFineCrop.sprite = sprite;
            _spriteStealCrop.sprite = sprite;
            // A description equal to this fixed text selects the fine layout; any other text,
            // including null, selects the theft layout.
            if (data.Description == "被狗咬了")
            {
                _nodeFine.gameObject.SetActive(true);
                _nodeSteal.gameObject.SetActive(false);
                _labelCoin.text = string.Format("{0}", data.Remain);
            }
            else
            {
                _nodeFine.gameObject.SetActive(false);
                _nodeSteal.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Caches child nodes: NodeFine holds the coin count and fine icon, and NodeSteal holds the
        /// crop count and stolen-crop icon.
        /// </summary>
        protected override void OnBind()
        {
            _nodeFine = this.transform.Find("NodeFine");
            _nodeSteal = this.transform.Find("NodeSteal");
            _labelCoin = this.transform.Find("NodeFine/LabelCount").GetComponent<Text>();
            _labelTime = this.transform.Find("LabelTime").GetComponent<Text>();
            _labelCount = this.transform.Find("NodeSteal/LabelCount").GetComponent<Text>();
            _labelName = this.transform.Find("LabelName").GetComponent<Text>();
            _spriteFineCrop = this.transform.Find("NodeFine/Sprite").GetComponent<Image>();
            _spriteStealCrop = this.transform.Find("NodeSteal/Sprite").GetComponent<Image>();
        }
    }

    /// <summary>
    /// Popup listing farms that can be stolen from, with a trigger switch, a time label, and a
    /// refresh button that takes turns with a refresh countdown.
    /// </summary>
    public class StealView : UIView
    {
        private IFarmPresenter presenter;
        private UIGridListView<StealableListItem> _listWidgetSteal;
        private StealableListAdapter _stealableListAdapter;
        private UISwitchLayout _switchStealTrigger;
        private Text _labelTime;
        private Text _labelRefreshTime;
        private Button _btnStealListRefresh;
        public StealView(RectTransform transform) : base(transform)
        {
            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                this.OnCloseClick();
                var _bundle = new Bundle();
                _bundle.IntValue = 1;
                EventManager.Post("change.effect", _bundle);
            });

            var btnStealTrigger = this.transform.Find("Content/ToggleSteal").GetComponent<Button>();
            btnStealTrigger.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnStealTriggerClick();
                }
            });

            this._btnStealListRefresh = this.transform.Find("Content/BtnRefresh").GetComponent<Button>();
            this._btnStealListRefresh.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnStealListRefreshClick();
                }
            });

            this._labelTime = this.transform.Find("Content/LabelTime").GetComponent<Text>();
            this._labelRefreshTime = this.transform.Find("Content/LabelRefreshTime").GetComponent<Text>();
            this._switchStealTrigger = this.transform.Find("Content/ToggleSteal").GetComponent<UISwitchLayout>();

            // Unlike StealRecordView, the list is created here in the constructor, so
            // RefreshData's null check always passes.
            MonoBehaviourAdapter mono = (this.transform.Find("Content/ScrollView").gameObject).AddComponent<MonoBehaviourAdapter>();
            this._listWidgetSteal = new UIGridListView<StealableListItem>();
            this._listWidgetSteal.InitMonoAdapter(mono);
            _stealableListAdapter = new StealableListAdapter();
            this._listWidgetSteal.SetListAdapter(_stealableListAdapter);
        }

        public void BindPresenter(IFarmPresenter presenter)
        {
            this.presenter = presenter;
            // The adapter gets the presenter too, because each row's steal button calls it
            // directly.
            this._stealableListAdapter.SetPresenter(presenter);
        }

        public void SetStealTrigger(bool active)
        {
            // true selects layout 1 of the switch, false selects layout 0.
            this._switchStealTrigger.activeIndex = active ? 1 : 0;
        }

        public void SetStealLeftTime(string time)
        {
            this._labelTime.text = time;
        }

        /// <summary>
        /// A non-null time shows the countdown text and hides the refresh button; null hides the
        /// text and shows the button, so exactly one of the two is visible.
        /// </summary>
        public void SetStealRefreshTime(string time)
        {
            if (time != null)
            {
                this._labelRefreshTime.transform.gameObject.SetActive(true);
                this._btnStealListRefresh.transform.gameObject.SetActive(false);
                this._labelRefreshTime.text = time;
            }
            else
            {
                this._labelRefreshTime.transform.gameObject.SetActive(false);
                this._btnStealListRefresh.transform.gameObject.SetActive(true);
            }
        }

        public void BindData(List<FarmData.StealableItem> stealableData)
        {
            // Swaps the adapter's list, then refreshes the widget so rows are rebuilt from it.
            this._stealableListAdapter.SetData(stealableData);
            this._listWidgetSteal.Refresh();
        }

        public void RefreshData()
        {
            if (this._listWidgetSteal != null)
            {
                this._listWidgetSteal.Refresh();
            }
        }

        /// <summary>
        /// Hides first, then notifies the presenter. BindPresenter must have run, since presenter
        /// is used here without a null check.
        /// </summary>
        private void OnCloseClick()
        {
            Hide();
            presenter.OnStealCloseClick();
        }
    }

    /// <summary>
    /// Like RecordListAdapter, except that each row's steal button reports back to the presenter.
    /// </summary>
    public class StealableListAdapter : IUIListAdapter<StealableListItem>
    {
        private List<FarmData.StealableItem> _data;
        private IFarmPresenter presenter;
        public StealableListAdapter()
        {

        }

        public void SetData(List<FarmData.StealableItem> data)
        {
            this._data = data;
        }

        public void SetPresenter(IFarmPresenter presenter)
        {
            this.presenter = presenter;
        }

        public int GetElementCount()
        {
            return _data == null ? 0 : _data.Count;
        }

        public StealableListItem OnElementBind(RectTransform transform)
        {
            var _com = new StealableListItem();
            _com.Init(transform);
            // The listener is added once per bound row and reads the row's index at click time, so
            // a reused row reports the entry it currently shows.
            _com.btnSteal.onClick.AddListener(() =>
            {
                this.OnStealClick(_com);

            });
            return _com;
        }

        public void OnElementRepaint(int index, StealableListItem element)
        {
        }

        public void OnElementUpdate(int index, StealableListItem element)
        {
            element.UpdateData(_data[index]);
        }

        private void OnStealClick(StealableListItem element)
        {
            var _index = element.index;
            if (presenter != null)
            {
                // Passes both the index and the entry at that index in the current list.
                presenter.OnStealItemClick(_index, this._data[_index]);
            }
        }
    }
}
