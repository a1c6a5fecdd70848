/*
 * A ranking list row. OnBind looks up the child widgets under "Content" once. UpdateData fills in
 * the name, score, rank badge and avatar from a Rank. Repaint slides the content in from the
 * right. Both the badge choice and the slide-in delay depend on the row's inherited index, so that
 * index must already match the row's position before either method runs.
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
    public class RankListItem : UIListElement
    {
        private Text _labelName;
        private Text _labelValue;
        private Image _spriteIcon;
        private Rank _data;
        private Image _imgRank;
        private UISwitchLayout _switchRank;
        private Transform _nodeRoot;

        public void Repaint()
        {
            // Passing true completes any running tween before killing it, so calling Repaint again
            // restarts the slide instead of stacking a second move.
            _nodeRoot.DOKill(true);
            // The slide starts one full row width to the right of the resting position.
            _nodeRoot.localPosition = new Vector3((transform as RectTransform).rect.width, 0);
            // The delay grows with position: 0.1 * index * 0.49, so index 4 waits 0.196 s and rows
            // arrive one after another.
            _nodeRoot.DOLocalMove(Vector3.zero, 0.35f).SetDelay(0.1f * index * Mathf.Pow(0.7f, 2));
        }

        public void UpdateData(Rank data)
        {
            // A null entry leaves the row showing whatever it last displayed.
            if (data != null)
            {
                _data = data;
                _labelName.text = data.NickName;
                _labelValue.text = data.Value.ToString();
                // Indices 0 to 2 select their own layouts in the switch. Every later row uses
                // layout 3 and loads a numbered sprite instead.
                if (index <= 2)
                {
                    _switchRank.activeIndex = index;
                }
                else
                {
                    _switchRank.activeIndex = 3;
                    // The path uses the 1-based rank, so index 5 loads "Textures/Rank/6".
                    var sprite = Manager<ResManager>.Instance.Load<Sprite>($"Textures/Rank/{index + 1}");
                    _imgRank.sprite = sprite;
                    _imgRank.transform.localScale = 0.7f * Vector3.one;
                    // SetNativeSize sets the rect to the sprite's size, while the 0.7 scale
                    // applied above stays on the transform.
                    _imgRank.SetNativeSize();
                }
                // The avatar arrives through a callback, and a null sprite is ignored, so the
                // Image keeps its previous sprite when loading gives nothing.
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
            // All lookups assume a fixed hierarchy under "Content"; a renamed child makes Find
            // return null and the GetComponent call throw.
            _nodeRoot = transform.Find("Content");
            _labelName = _nodeRoot.Find("LabelName").GetComponent<Text>();
            _labelValue = _nodeRoot.Find("LabelScore").GetComponent<Text>();
            _spriteIcon = _nodeRoot.Find("SpriteMask/Sprite").GetComponent<Image>();
            _switchRank = _nodeRoot.Find("NodeRank").GetComponent<UISwitchLayout>();
            _imgRank = _nodeRoot.Find("NodeRank/Image").GetComponent<Image>();
        }
    }
}
