/*
 * Drives the mail window: a scrolling mail list, a detail panel for the chosen mail with its
 * attached items, and buttons that report to an IEmailPresenter. The presenter is bound after
 * construction through BindPresenter, which also hands it to MailListAdapter, so most click
 * handlers check it for null. The presenter pushes the list in through SetListData and the chosen
 * mail through SetMailData. List rows read the selected index back from the presenter when they
 * redraw. Gift slots in the detail panel are cloned from one template and reused between mails.
 */
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Framework.Core.UI;
using Framework.Net.Http;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Game.Common.UI;
using Game.Common.FarmData;
using Game.Common.FarmConfigData;
using Game.Common;

namespace Game.Email
{
    public class EmailView : UIView
    {
        private UIToggleGroup _toggleGroupClassic;
        private UIGridListView<MailListItem> _listWidgetMail;
        private MailListAdapter _mailListAdapter;
        private Text _labelTitle;
        private Text _labelContent;
        private Button _btnReceive;
        private Button _btnDel;
        private Button _btnOneKeyDel;
        private Button _btnOneKeyReceive;
        private Button _btnHelp;

        private Transform _nodeHelpInfo;
        private Transform _nodeDetail;
        private Transform _nodeEmpty;

        private IEmailPresenter presenter;

        /// <summary>
        /// Slot wrappers for the attachment icons; index 0 is the template from the prefab, and
        /// later entries are clones made by CheckGiftItem and kept for reuse.
        /// </summary>
        private List<GiftItem> _giftItems = new List<GiftItem>();

        private Dictionary<int, float> _itemIconScales = new Dictionary<int, float>();

        /// <summary>
        /// The pending auto-hide coroutine for the help panel, or null when none is running; it is
        /// kept so a second click can stop it.
        /// </summary>
        private IEnumerator _showHelpRoutine;


        public EmailView(RectTransform transform) : base(transform)
        {
            this._itemIconScales[8] = 0.75f;

            Button btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            // Button handlers only forward to the presenter, guarding null because the presenter
            // arrives later through BindPresenter.
            btnClose.onClick.AddListener(() => { if (presenter != null) { presenter.OnCloseClick(); } });


            /////////////////////////////////////////
            /// 邮件列表
            /////////////////////////////////////////
            MonoBehaviourAdapter mailList = this.transform.Find("Content/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
            this._listWidgetMail = new UIGridListView<MailListItem>();
            this._listWidgetMail.InitMonoAdapter(mailList);
            this._mailListAdapter = new MailListAdapter();
            this._listWidgetMail.SetListAdapter(this._mailListAdapter);


            this._toggleGroupClassic = this.transform.Find("Content/ToggleGroup").GetComponent<UIToggleGroup>();
            this._toggleGroupClassic.OnValueChange = OnToggleGroupChange;

            this._nodeDetail = this.transform.Find("Content/NodeDetail");
            this._nodeEmpty = this.transform.Find("Content/NodeEmpty");

            this._btnOneKeyReceive = this.transform.Find("Content/BtnOneKeyReceive").GetComponent<Button>();
            this._btnOneKeyReceive.onClick.AddListener(() => { if (presenter != null) { presenter.OnOneKeyReceiveClick(); } });
            this._btnOneKeyDel = this.transform.Find("Content/BtnOneKeyDel").GetComponent<Button>();
            this._btnOneKeyDel.onClick.AddListener(() => { if (presenter != null) { presenter.OnOneKeyDelClick(); } });

            this._btnReceive = this.transform.Find("Content/NodeDetail/BtnReceive").GetComponent<Button>();
            this._btnReceive.onClick.AddListener(() => { if (presenter != null) { presenter.OnReceiveClick(); } });
            this._btnDel = this.transform.Find("Content/NodeDetail/BtnDel").GetComponent<Button>();
            this._btnDel.onClick.AddListener(() => { if (presenter != null) { presenter.OnDelClick(); } });
        
            this._btnHelp = this.transform.Find("Content/BtnHelp").GetComponent<Button>();
            this._btnHelp.onClick.AddListener(OnHelpClick);
            this._nodeHelpInfo = this.transform.Find("Content/HelpInfo");

            this._labelTitle = this.transform.Find("Content/NodeDetail/LabelTitle").GetComponent<Text>();
            this._labelContent = this.transform.Find("Content/NodeDetail/LabelContent").GetComponent<Text>();

            // The prefab holds a single gift slot; it becomes _giftItems[0], the template that
            // CheckGiftItem clones.
            Transform tranGiftItem = this.transform.Find("Content/NodeDetail/GiftRoot/Gift");
            GiftItem giftItem = new GiftItem(tranGiftItem);
            _giftItems.Add(giftItem);
        }

        public void BindPresenter(IEmailPresenter presenter)
        {
            this.presenter = presenter;
            // The adapter needs the same presenter to read the selected index when drawing rows
            // and to report row clicks.
            this._mailListAdapter.SetPresenter(this.presenter);
        }

        private void OnHelpClick()
        {
            this._nodeHelpInfo.gameObject.SetActive(true);

            // Stopping the previous timer restarts the countdown, so a second click keeps the
            // panel up for a full four seconds from that click instead of hiding it at the first
            // timer's deadline.
            if (_showHelpRoutine != null)
            {
                Manager<CoroutineManager>.Instance.StopCoroutine(_showHelpRoutine);
                _showHelpRoutine = null;
            }

            _showHelpRoutine = this.WaitToCloseHelpInfo(4.0f);
            Manager<CoroutineManager>.Instance.StartCoroutine(_showHelpRoutine);
        }

        private IEnumerator WaitToCloseHelpInfo(float deltaTime)
        {
            yield return new WaitForSeconds(deltaTime);
            this._nodeHelpInfo.gameObject.SetActive(false);
            // Clears the handle so a later click does not try to stop a coroutine that has already
            // finished.
            _showHelpRoutine = null;
        }

        public void SetListData(List<PlayerMail> data)
        {
            this._mailListAdapter.SetData(data);
            this._listWidgetMail.Repaint();
        }

        public void SetMailData(PlayerMail data)
        {
            // A null mail hides the detail panel and shows the empty-state node instead.
            if (data != null)
            {
                _nodeDetail.gameObject.SetActive(true);
                _nodeEmpty.gameObject.SetActive(false);

                _labelTitle.text = data.Title;
                _labelContent.text = data.Content;

                bool bOpened = false;
                // States 2 and 3 are treated alike: only Delete is offered and the icons are
                // greyed below. Any other state offers Receive only when the mail has an item list
                // that is not empty.
                if (data.MailState == 3 || data.MailState == 2)
                {
                    this._btnDel.gameObject.SetActive(true);
                    this._btnReceive.gameObject.SetActive(false);
                    bOpened = true;
                }
                else
                {
                    if (data.MailItems == null || data.MailItems.Count == 0)
                    {
                        this._btnDel.gameObject.SetActive(true);
                        this._btnReceive.gameObject.SetActive(false);
                    }
                    else
                    {
                        this._btnDel.gameObject.SetActive(false);
                        this._btnReceive.gameObject.SetActive(true);
                    }
                }

                // Sizes the slot pool by the full item count, including zero-count items that are
                // skipped below, so every shown item has a slot; all slots start hidden.
                CheckGiftItem(data.MailItems != null ? data.MailItems.Count : 0);
                int giftCount = 0;
                for (int i = 0; data.MailItems != null && i < data.MailItems.Count; ++i)
                {
                    Item item = data.MailItems[i];

                    // Zero-count items get no slot, and giftCount advances only for shown items,
                    // so slots fill in order without gaps. Example: counts 5, 0, 7 use slots 0 and
                    // 1, and slot 2 stays hidden.
                    if (item.ItemCount == 0) continue;

                    GiftItem gItem = _giftItems[giftCount];
                    gItem.gameObject.SetActive(true);

                    // Items from source 12 show their count as a number of added days rather than
                    // a plain quantity.
                    if(item.ItemFrom == 12)
                    {
                        gItem.labelCount.text = string.Format("增加{0}天", item.ItemCount);
                    }
                    else
                    {
                        // Shrinks the font by 4 for each decimal digit of ItemCount / 999999.
                        // Example: 500 gives 0 and size 28, 5,000,000 gives 5 (one digit) and size
                        // 24, 20,000,000 gives 20 (two digits) and size 20.
                        int ncount = item.ItemCount / 999999;
                        int nfont = 0;
                        for (int p = ncount; p > 0; p = p / 10)
                        {
                            ++nfont;
                        }
                        gItem.labelCount.fontSize = 28 - nfont * 4;
                        gItem.labelCount.text = item.ItemCount.ToString();
                    }

                    Sprite icon = Manager<ResManager>.Instance.Load<Sprite>(IconUtil.GetItemIconPath(item.ItemFrom, item.ItemID));
                    gItem.spriteIcon.sprite = icon;
                    gItem.spriteIcon.SetNativeSize();
                    
                    // Together with the next line, the per-source scale from IconUtil is
                    // multiplied by 0.6 × 1.8 = 1.08 on top of the native size set just above; a
                    // source scale of 1 ends at 1.08.
                    gItem.spriteIcon.transform.localScale = IconUtil.GetItemIconScale(item.ItemFrom) * 0.6f * Vector3.one;

                    gItem.spriteIcon.transform.localScale *= 1.8f;

                    // Colour is set on every call because slots are reused; without the white
                    // branch, a slot greyed for a handled mail would stay grey for the next mail.
                    if (bOpened)
                    {
                        gItem.spriteIcon.color = Color.gray;
                    }
                    else
                    {
                        gItem.spriteIcon.color = Color.white;
                    }
                    ++giftCount;
                }
                
            }
            else
            {
                _nodeDetail.gameObject.SetActive(false);
                _nodeEmpty.gameObject.SetActive(true);

            }
        }

        /// <summary>
        /// Hides every slot, then grows the pool to at least count by cloning slot 0. The pool
        /// never shrinks, so extra slots simply stay hidden. It relies on slot 0 existing, which
        /// the constructor ensures.
        /// </summary>
        private void CheckGiftItem(int count)
        {
            
            for(int i = 0; i < _giftItems.Count; ++i)
            {
                GiftItem item = _giftItems[i];
                item.gameObject.SetActive(false);
            }

            while (_giftItems.Count < count)
            {
                GiftItem lastItem = _giftItems[0];
                Transform lastT = lastItem.transform;

                Transform copyT = GameObject.Instantiate(lastT);
                copyT.SetParent(lastT.parent);
                copyT.localScale = lastT.localScale;
                copyT.localPosition = lastT.localPosition;

                GiftItem copyItem = new GiftItem(copyT);
                _giftItems.Add(copyItem);
            }
           
        }

        public void Refresh()
        {
            this._listWidgetMail.Refresh();
        }

        /// <summary>
        /// Forwards the tab index without a null check, so a presenter has to be bound before the
        /// tabs can change.
        /// </summary>
        private void OnToggleGroupChange(int index)
        {
            presenter.OnToggleChange(index);
        }
    }

    /// <summary>
    /// Feeds PlayerMail entries to the grid list: the row count comes from the stored list, each
    /// row's contents come by index, and row clicks go to the presenter by index.
    /// </summary>
    public class MailListAdapter : IUIListAdapter<MailListItem>
    {
        private List<PlayerMail> data;

        private IEmailPresenter presenter;

        public MailListAdapter()
        {
        }

        public void SetData(List<PlayerMail> data)
        {
            this.data = data;
        }

        public void SetPresenter(IEmailPresenter presenter)
        {
            this.presenter = presenter;
        }

        public int GetElementCount()
        {
            // A list that was never set, or was set to null, shows as zero rows.
            if (this.data == null) { return 0; }

            return this.data.Count;
        }

        public MailListItem OnElementBind(RectTransform transform)
        {
            MailListItem listElement = new MailListItem();
            listElement.Init(transform);

            // The lambda reads listElement.index when clicked, not when bound, so a row reused for
            // another position reports its current index.
            listElement.btn.onClick.AddListener(() => { this.OnBtnClick(listElement.index); });

            return listElement;
        }

        public void OnElementRepaint(int index, MailListItem element)
        {

        }

        public void OnElementUpdate(int index, MailListItem element)
        {
            MailListItem item = element;

            // Without a presenter, row 0 is drawn as selected.
            int selectIndex = this.presenter != null ? presenter.GetSelectedIndex() : 0;

            item.UpdateData(selectIndex, data[index]);
        }

        private void OnBtnClick(int index)
        {
            if (presenter != null)
            {
                presenter.OnMailItemClick(index);
            }
        }
    }


    // 邮件list
    public class MailListItem : UIListElement
    {
        private Transform _nodeSelect;
        private Text _labelTitle;
        private Text _labelTime;
        private Transform _nodeNormal;
        private Transform _nodeOpened;

        public Button btn;

        public MailListItem()
        {
        }


        public void UpdateData(int selectIndex, PlayerMail data)
        {
            if (this.index == selectIndex)
            {
                this._nodeSelect.gameObject.SetActive(true);
            }
            else
            {
                this._nodeSelect.gameObject.SetActive(false);
            }
            this._labelTitle.text = data.Title;
            this._labelTime.text = data.CreateTime.ToString("yyyy/MM/dd HH:mm:ss");

            // States 2 and 3, and state 1 with no items, use the opened icon; every other case
            // uses the normal one. Example: state 1 with two items shows normal, and state 1 with
            // none shows opened.
            if (data.MailState == 2 || data.MailState == 3)
            {
                this._nodeNormal.gameObject.SetActive(false);
                this._nodeOpened.gameObject.SetActive(true);
            }
            else
            {
                if (data.MailState == 1)
                {
                    if (data.MailItems == null || data.MailItems.Count == 0)
                    {
                        this._nodeNormal.gameObject.SetActive(false);
                        this._nodeOpened.gameObject.SetActive(true);
                        return;
                    }
                }

                this._nodeNormal.gameObject.SetActive(true);
                this._nodeOpened.gameObject.SetActive(false);

            }
        }


        /// <summary>
        /// Looks up the row's widgets under Content; the Button on the row root is the one
        /// OnElementBind hooks the click to.
        /// </summary>
        protected override void OnBind()
        {
            this._nodeSelect = this.transform.Find("Content/NodeSelect");
            this._labelTitle = this.transform.Find("Content/LabelTitle").GetComponent<Text>();
            this._labelTime = this.transform.Find("Content/LabelTime").GetComponent<Text>();
            this._nodeNormal = this.transform.Find("Content/Sprite");
            this._nodeOpened = this.transform.Find("Content/SpriteOpened");

            this.btn = this.transform.GetComponent<Button>();
        }
    }

    /// <summary>
    /// Wraps one gift slot: its root plus the LabelCount text and Sprite image children that
    /// SetMailData fills.
    /// </summary>
    public class GiftItem
    {
        public Transform transform;
        public GameObject gameObject;

        public Text labelCount;
        public Image spriteIcon;

        public GiftItem(Transform transform)
        {
            this.transform = transform;
            this.gameObject = transform.gameObject;
            this.labelCount = transform.Find("LabelCount").GetComponent<Text>();
            this.spriteIcon = transform.Find("Sprite").GetComponent<Image>();

        }
    }
}
