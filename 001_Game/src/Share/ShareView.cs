/*
 * Holds the invite screen's widgets and forwards input to an ISharePresenter. The constructor
 * wraps each child of Content/Reward in a RewardItem, wires the close, invite and reward buttons
 * to the presenter, and sets up a grid list of InviteListItem rows fed by an InviteData adapter.
 * The presenter then pushes the invited count, the invite rows, and each slot's state, target,
 * reward count and icon.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine.UI;

namespace Game.Share
{
    /// <summary>
    /// One generated row of the invite list: a name, the invite target, and the reward's count and
    /// name.
    /// </summary>
    public class InviteData
    {
        public string name;
        public int inviteCount;
        public int rewardCount;
        public string rewardName;
    }
    
    public class ShareView : UIView
    {
        private ISharePresenter presenter;

        private Text _labelInvite;
        private UIGridListView<InviteListItem> _listWidgetShare;
        private DefaultUIListAdapter<InviteListItem, InviteData> _shareListAdapter;
        private List<RewardItem> _rewardItems=new List<RewardItem>();

        public ShareView(RectTransform transform) : base(transform)
        {
            Button btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                presenter?.OnCloseClick();
            });

            Button btnInvite = transform.Find("Content/BtnInvite").GetComponent<Button>();
            btnInvite.onClick.AddListener(() =>
            {
                presenter?.OnInviteClick();
            });

            _labelInvite = transform.Find("Content/Invite/LabelInvite").GetComponent<Text>();

            // Slot indexes follow child order under Content/Reward, so the presenter's slot i is
            // the i-th child.
            var nodeReward = transform.Find("Content/Reward"); 
            for (int i = 0; i < nodeReward.childCount; i++)
            {
                var node = nodeReward.GetChild(i);
                var rewardItem= new RewardItem(node);
                _rewardItems.Add(rewardItem);
                
                // The loop variable is copied so each listener captures its own slot index.
                int index = i;
                rewardItem.btn.onClick.AddListener(() =>
                {
                    // A click reaches the presenter only while the slot's reward node is active,
                    // which the state setters do only for state 1.
                    if (rewardItem.nodeReward.gameObject.activeSelf)
                    {
                        presenter.OnRewardClick(index);
                    }
                });
            }

            // The grid list is driven through a MonoBehaviourAdapter added to the scroll view
            // here, and its rows come from the adapter set just below.
            MonoBehaviourAdapter monoAdapter =
                transform.Find("Content/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
            _listWidgetShare = new UIGridListView<InviteListItem>();
            _listWidgetShare.InitMonoAdapter(monoAdapter);
            
            _shareListAdapter = new DefaultUIListAdapter<InviteListItem, InviteData>();
            _listWidgetShare.SetListAdapter(_shareListAdapter);
        }

        /// <summary>
        /// Must be called before a reward slot is clicked. Unlike the close and invite listeners,
        /// the reward listener calls presenter without a null check.
        /// </summary>
        public void BindPresenter(ISharePresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetInviteCount(int inviteCount)
        {
            _labelInvite.text =
                string.Format("<color=#FFFAE9>成功邀请：</color><color=#F9E300>{0}人</color>", inviteCount);
        }

        public void SetInviteData(List<InviteData> inviteData)
        {
            _shareListAdapter.SetData(inviteData);
            // The list is repainted after the adapter's data is replaced so the new rows appear.
            _listWidgetShare.Repaint();
        }

        /// <summary>
        /// State 0 shows the target as a count of people, 1 shows the claimable label, and any
        /// other value the claimed label. Only state 1 activates the reward node and enables the
        /// button.
        /// </summary>
        public void SetRewardItem(int index,int state,int inviteCount, int rewardCount)
        {
            var item = _rewardItems[index];
            if (item == null)
            {
                return;
            }

            if (state == 0)
            {
                item.labelInviteCount.text = string.Format("{0}人", inviteCount);
            }
            else if(state==1)
            {
                item.labelInviteCount.text = "可领取";
            }
            else
            {
                item.labelInviteCount.text = "已领取";
            }
            
            item.nodeReward.gameObject.SetActive(state == 1);
            item.btn.enabled = state == 1;
            
            item.labelRewardCount.text = rewardCount.ToString();
        }

        /// <summary>
        /// Works like SetRewardItem but never touches the reward count. For state 0 the label is
        /// left as it was.
        /// </summary>
        public void UpdateRewardItemState(int index, int state)
        {
            var item = _rewardItems[index];
            if (item == null)
            {
                return;
            }

            if (state == 0)
            {
            }
            else if(state==1)
            {
                item.labelInviteCount.text = "可领取";
            }
            else
            {
                item.labelInviteCount.text = "已领取";
            }
            
            item.nodeReward.gameObject.SetActive(state == 1);
            item.btn.enabled = state == 1;
        }

        public void SetRewardItemSprite(int index,Sprite sprite)
        {
            var item = _rewardItems[index];
            if (item == null)
            {
                return;
            }

            // A null sprite keeps the current image; otherwise the image is resized to the new
            // sprite's native size.
            if (sprite != null)
            {
                item.sprite.sprite = sprite;
                item.sprite.SetNativeSize();
            }
        }
    }

    public class InviteListItem : DefaultUIListElement<InviteData>
    {
        private Text _text;

       
        /// <summary>
        /// Composes one row from the entry's name and invite count, both tinted, followed by the
        /// reward name with its count.
        /// </summary>
        public override void UpdateData(InviteData data)
        {
            string name = string.Format("<color=#FFEA00>{0}</color>", data.name);
            string inviteCount = string.Format("<color=#FFEA00>{0}</color>", data.inviteCount);
            string rewardCount = string.Format("{0}{1}个", data.rewardName, data.rewardCount);
            string format = "{0} 成功邀请{1}人，可获得{2}";
            _text.text = string.Format(format, name, inviteCount, rewardCount);
        }

        protected override void OnBind()
        {
            // Looked up when the element is bound; UpdateData relies on this having run first.
            _text = transform.Find("Text").GetComponent<Text>();
        }
    }

    public class RewardItem
    {
        public Transform transform;
        public Button btn;
        public Image sprite;
        public Text labelInviteCount;
        public Text labelRewardCount;
        public Transform nodeReward;

        /// <summary>
        /// Expects the slot node to carry a Button and to have NodeReward, Sprite, LabelPersonCount
        /// and LabelCount children.
        /// </summary>
        public RewardItem(Transform transform)
        {
            this.transform = transform;
            this.nodeReward = transform.Find("NodeReward");
            this.btn = this.transform.GetComponent<Button>();
            this.sprite = transform.Find("Sprite").GetComponent<Image>();
            this.labelInviteCount = transform.Find("LabelPersonCount").GetComponent<Text>();
            this.labelRewardCount = transform.Find("LabelCount").GetComponent<Text>();
        }
    }
}
