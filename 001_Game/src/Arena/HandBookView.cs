/*
 * A pop-up handbook listing every animal in AnimalConfig. Each row shows the animal's adoption
 * icon and up to five reward icons. The constructor fills a UIVerticalView through HandBookApdater
 * once. It also wires Up and Down buttons that move the content by one item height, and a scroll
 * listener that hides whichever button points past an end. ShowView and HideView scale the panel
 * with DOTween, keeping the close button hidden while the animation plays.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Arena
{
    public class HandBookView
    {
        private Transform _transform;
        private Button _btnClose;
        private UIVerticalView<HandBookItem> _listHandBookItems;
        HandBookApdater _handBookApdater;

        public HandBookView(RectTransform transform)
        {
            _transform = transform;

            _btnClose = _transform.Find("BtnClose").GetComponent<Button>();
            _btnClose.onClick.AddListener(() => { this.HideView(); });

            MonoBehaviourAdapter mono = _transform.Find("Content/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
            _listHandBookItems = new UIVerticalView<HandBookItem>();
            _listHandBookItems.InitMonoAdapter(mono);
            _handBookApdater = new HandBookApdater();
            _listHandBookItems.SetListAdapter(_handBookApdater);

            AnimalConfig config = CacheManager.GetData<AnimalConfig>();
            _handBookApdater.SetData(config.data);

            var viewPort = mono.transform.Find("Viewport") as RectTransform;

            var content = mono.transform.Find("Viewport/Content");
            // The template row's height sets both the button step size and the scroll limits, so
            // every row is treated as the same height.
            var itemRect = mono.transform.Find("Viewport/Content/Item") as RectTransform;
            float item_h = itemRect.rect.height;

            var delta = Vector3.up * item_h;
            // The code treats ±startPos as the content's two scroll ends. For example, 10 items of
            // height 100 in a 400-high viewport give 10·100/2 − 400/2 = 300.
            float startPos = config.data.Count * item_h / 2 - viewPort.rect.height / 2;

            var btnUp = _transform.Find("Content/BtnUp").GetComponent<UnityEngine.UI.Button>();
            var btnDown = _transform.Find("Content/BtnDown").GetComponent<UnityEngine.UI.Button>();
            btnUp.onClick.AddListener(() => { content.localPosition -= delta; });
            btnDown.onClick.AddListener(() => { content.localPosition += delta; });

            mono.transform.GetComponent<ScrollRect>().onValueChanged.AddListener((arg0) =>
            {
                // The 0.5 tolerance absorbs float drift. Near +startPos the Down button is hidden,
                // near −startPos the Up button is hidden, and in between both are shown.
                if (content.localPosition.y >= startPos - 0.5f)
                {
                    btnDown.gameObject.SetActive(false);
                    btnUp.gameObject.SetActive(true);
                }
                else if (content.localPosition.y <= -startPos + 0.5f)
                {
                    btnUp.gameObject.SetActive(false);
                    btnDown.gameObject.SetActive(true);
                }
                else
                {
                    btnUp.gameObject.SetActive(true);
                    btnDown.gameObject.SetActive(true);
                }
            });
        }

        /// <summary>
        /// The panel grows from zero scale over 0.3 s. The callback, and the close button's return,
        /// come only after the tween ends, so Close cannot be pressed mid-animation.
        /// </summary>
        public void ShowView(Action action = null)
        {
            Sequence sequence = DOTween.Sequence();
            _transform.gameObject.SetActive(true);
            _btnClose.gameObject.SetActive(false);
            _transform.localScale = Vector3.zero;
            sequence.Append(_transform.DOScale(Vector3.one, 0.3f));
            sequence.AppendCallback(() =>
            {
                action?.Invoke();
                _btnClose.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// Scale is reset to one before shrinking, and again after the panel is deactivated, so the
        /// next ShowView starts from a known state.
        /// </summary>
        public void HideView(Action action = null)
        {
            Sequence sequence = DOTween.Sequence();
            _transform.localScale = Vector3.one;
            _btnClose.gameObject.SetActive(false);
            sequence.Append(_transform.DOScale(Vector3.zero, 0.3f));
            sequence.AppendCallback(() =>
            {
                action?.Invoke();
                _transform.localScale = Vector3.one;
                _transform.gameObject.SetActive(false);
            });
        }

        public class HandBookItem : UIListElement
        {
            private Image _spriteAnimal;
            private List<Image> _spriteRewards;

            public HandBookItem()
            {
            }

            /// <summary>
            /// Expects children named Sprite0 and Reward/Sprite0 through Reward/Sprite4.
            /// </summary>
            protected override void OnBind()
            {
                _spriteAnimal = transform.Find("Sprite0").GetComponent<Image>();
                _spriteRewards = new List<Image>();
                for (var i = 0; i < 5; i++)
                {
                    _spriteRewards.Add(transform.Find($"Reward/Sprite{i}").GetComponent<Image>());
                }
            }

            public void UpdateData(AnimalItem data)
            {
                var animalSprite = Manager<ResManager>.Instance.Load<Sprite>(IconUtil.GetAnimalAdoptIcon(data.AnimalNo));
                _spriteAnimal.sprite = animalSprite;

                // All reward slots are hidden first, so slots left over from a previous, longer
                // row do not keep stale icons.
                foreach (var t in _spriteRewards)
                {
                    t.gameObject.SetActive(false);
                }

                // AnimalItems may hold at most five entries. There are only five reward images,
                // and the indexer throws past that.
                for (var i = 0; i < data.AnimalItems.Count; i++)
                {
                    var item = data.AnimalItems[i];
                    var icon = _spriteRewards[i];
                    var path = IconUtil.GetItemIconPath(item.ItemFrom, item.ItemID);
                    // Icons whose path contains "IconEquip" stay hidden, which leaves an empty
                    // slot at that position rather than shifting later rewards left.
                    if (path.Contains("IconEquip"))
                    {
                        icon.gameObject.SetActive(false);
                    }
                    else
                    {
                        var sprite = Manager<ResManager>.Instance.Load<Sprite>(path);
                        var image = icon.gameObject.GetComponent<Image>();
                        image.sprite = sprite;
                        image.SetNativeSize();
                        icon.gameObject.SetActive(true);
                        // The image is set to its native size first, then shrunk to 80% of it.
                        icon.transform.localScale = Vector3.one * 0.8f;
                    }
                }
            }
        }

        public class HandBookApdater : IUIListAdapter<HandBookItem>
        {
            private List<AnimalItem> _data;

            public HandBookApdater()
            {
            }

            public void SetData(List<AnimalItem> data)
            {
                _data = data;
            }

            public int GetElementCount()
            {
                // With no data set, the list shows no rows instead of throwing.
                if (_data == null)
                    return 0;
                return _data.Count;
            }

            public HandBookItem OnElementBind(RectTransform transform)
            {
                var element = new HandBookItem();
                element.Init(transform);
                return element;
            }

            public void OnElementRepaint(int index, HandBookItem element)
            {
            }

            /// <summary>
            /// Row content is filled only here; OnElementRepaint leaves rows unchanged.
            /// </summary>
            public void OnElementUpdate(int index, HandBookItem element)
            {
                element.UpdateData(_data[index]);
            }
        }
    }
}
