/*
 * A ranking row that also has reward controls. OnBind caches the widgets. UpdateData fills in
 * name, score, rank badge and avatar, then decides which of the two reward buttons to show. That
 * choice depends on whether the entry carries items, whether it belongs to the cached Player and
 * on its IsReceive flag. Repaint slides the row in with a staggered delay. The two buttons are
 * public so the adapter can attach their click handlers.
 */
using DG.Tweening;
using Framework.Core;
using Framework.Core.UI;
using Game.Common;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.RankModule
{
    public class RewardRankListItem : UIListElement
    {
        public Button btnReward;
        public Button btnReceiveReward;
        private Text _labelName;
        private Text _labelValue;
        private Image _spriteIcon;
        private Rank _data;
        private Image _imgRank;
        private UISwitchLayout _switchRank;
        private UISwitchLayout _switchReward;
        private Transform _nodeRoot;

        public void Repaint()
        {
            // Completes and kills any running slide so a second Repaint starts cleanly from the
            // offset.
            _nodeRoot.DOKill(true);
            _nodeRoot.localPosition = new Vector3((transform as RectTransform).rect.width, 0);
            // The delay is 0.1 * index * 0.49 seconds, so index 2 starts after 0.098 s.
            _nodeRoot.DOLocalMove(Vector3.zero, 0.35f).SetDelay(0.1f * index * Mathf.Pow(0.7f, 2));
        }

        public void UpdateData(Rank data)
        {
            // A null entry leaves every widget, including the button visibility, as it was.
            if (data != null)
            {
                _data = data;
                _labelName.text = data.NickName;
                _labelValue.text = data.Value.ToString();
                // Indices 0 to 2 show their own badge layouts; later rows use layout 3 with a
                // numbered sprite.
                if (index <= 2)
                {
                    _switchRank.activeIndex = index;
                }
                else
                {
                    _switchRank.activeIndex = 3;
                    // The file name is the 1-based rank, so index 3 loads "Textures/Rank/4".
                    var sprite = Manager<ResManager>.Instance.Load<Sprite>($"Textures/Rank/{index + 1}");
                    _imgRank.sprite = sprite;
                    _imgRank.transform.localScale = 0.7f * Vector3.one;
                    _imgRank.SetNativeSize();
                }

                // IsReceive is used directly as the reward switch's layout index, so its value has
                // to be a valid layout index.
                _switchReward.activeIndex = data.IsReceive;
                // Entries with no items, whether the list is null or empty, hide both buttons.
                if (data.Items != null && data.Items.Count > 0)
                {
                    Player player = CacheManager.GetData<Player>();
                    // Only the current player's own row can offer the claim button. With IsReceive
                    // 0 it shows the claim button; with any other value it shows the view-rewards
                    // button.
                    if (player.PlayerID == data.PlayerID)
                    {
                        if (data.IsReceive == 0)
                        {
                            btnReward.gameObject.SetActive(false);
                            btnReceiveReward.gameObject.SetActive(true);
                        }
                        else
                        {
                            btnReward.gameObject.SetActive(true);
                            btnReceiveReward.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // Rows of other players always show only the view-rewards button, whatever
                        // their IsReceive value.
                        btnReward.gameObject.SetActive(true);
                        btnReceiveReward.gameObject.SetActive(false);
                    }
                }
                else
                {
                    btnReward.gameObject.SetActive(false);
                    btnReceiveReward.gameObject.SetActive(false);
                }

                FarmTool.LoadHeadIcon(data.Avatar, sprite =>
                {
                    if (sprite)
                    {
                        _spriteIcon.sprite = sprite;
                    }
                });
            }
        }

        protected override void OnBind()
        {
            _nodeRoot = transform.Find("Content");
            _labelName = _nodeRoot.Find("LabelName").GetComponent<Text>();
            _labelValue = _nodeRoot.Find("LabelScore").GetComponent<Text>();
            _spriteIcon = _nodeRoot.Find("SpriteMask/Sprite").GetComponent<Image>();
            _switchRank = _nodeRoot.Find("NodeRank").GetComponent<UISwitchLayout>();
            _imgRank = _nodeRoot.Find("NodeRank/Image").GetComponent<Image>();
            _switchReward = _nodeRoot.Find("Reward").GetComponent<UISwitchLayout>();
            // The view-rewards button and the reward switch sit on the same "Reward" node, while
            // the claim button is the node named "BtnReward".
            btnReward = _nodeRoot.Find("Reward").GetComponent<Button>();
            btnReceiveReward = _nodeRoot.Find("BtnReward").GetComponent<Button>();
        }
    }
}
