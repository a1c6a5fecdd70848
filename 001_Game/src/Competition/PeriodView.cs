/*
 * Runs a popup that lists the colosseum time periods from the cached ColosseumPeriodConfig, each
 * row showing an hour range and an animal image. PeriodView loads the config once in its
 * constructor, hands it to PeriodApdater, and drives a vertical list with it. Up and down buttons
 * move the list content by one row height, and the scroll handler hides whichever button points
 * past an end of the range. Showing and hiding animate the scale of the Content node over 0.3
 * seconds with DOTween, switching the root and Content active state around the animation.
 */
using DG.Tweening;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
namespace Game.Competition
{
    public class PeriodView
    {
        private Button _btnClose;
        Transform _transform;
        UIVerticalView<PeriodItem> _listPeriodItems;
        PeriodApdater _periodApdater;

        public PeriodView(RectTransform transform)
        {
            // _transform is the Content child, and its parent is the root passed in; ShowView and
            // HideView switch that root on and off along with it. BtnClose sits on the root,
            // outside the scaled Content.
            _transform = transform.Find("Content");
            _btnClose = transform.Find("BtnClose").GetComponent<Button>();
            _btnClose.onClick.AddListener(() =>
            {
                HideView();
            });

            var scrollView = _transform.Find("ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
            _listPeriodItems = new UIVerticalView<PeriodItem>();
            _listPeriodItems.InitMonoAdapter(scrollView);

            _periodApdater = new PeriodApdater();
            _listPeriodItems.SetListAdapter(_periodApdater);

            // Period data is read only here, so RefreshPeriodList redraws the same list and does
            // not reload the config.
            var periodConfig = CacheManager.GetData<ColosseumPeriodConfig>();
            _periodApdater.SetData(periodConfig.data);

            var maskTransform = scrollView.transform.Find("Viewport") as RectTransform;
            var content = scrollView.transform.Find("Viewport/Content");
            // Row height is taken from the Viewport/Content/Item child present in the prefab. It
            // serves as the step for both buttons and as part of the end limit.
            var itemHeight = (scrollView.transform.Find("Viewport/Content/Item") as RectTransform).rect.height;
            var pos = Vector3.up * itemHeight;
            // startPos is half of the full list height minus half of the viewport height, and the
            // scroll handler tests content y against it in both directions. For example, 10 rows
            // of 80 in a 400-high viewport give 800/2 − 400/2 = 200.
            var startPos = periodConfig.data.Count * itemHeight / 2 - maskTransform.rect.height / 2;
            Button btnUp = _transform.Find("BtnUp").GetComponent<Button>();
            Button btnDown = _transform.Find("BtnDown").GetComponent<Button>();
            btnUp.onClick.AddListener(() =>
            {
                // Each press shifts the content by exactly one row height, and no limit is checked
                // here.
                content.localPosition -= pos;
            });
            btnDown.onClick.AddListener(() =>
            {
                content.localPosition += pos;
            });
            scrollView.transform.GetComponent<ScrollRect>().onValueChanged.AddListener(x =>
            {
                // The 0.5 margin absorbs float error at the ends. With startPos 200, y ≥ 199.5
                // hides BtnDown, y ≤ −199.5 hides BtnUp, and anything in between shows both.
                if (content.localPosition.y >= (startPos - 0.5f))
                {
                    btnDown.gameObject.SetActive(false);
                    btnUp.gameObject.SetActive(true);
                }
                else if (content.localPosition.y <= -(startPos - 0.5f))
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

        public void RefreshPeriodList()
        {
            _listPeriodItems.Repaint();
        }

        public void ShowView(Action action = null)
        {
            Sequence s = DOTween.Sequence();
            _transform.parent.gameObject.SetActive(true);
            _transform.gameObject.SetActive(true);
            // The close button stays hidden while the scale-up runs and appears only in the
            // completion callback, after the optional action.
            _btnClose.gameObject.SetActive(false);
            _transform.localScale = Vector3.zero;
            s.Append(_transform.DOScale(Vector3.one, 0.3f));
            s.AppendCallback(() =>
            {
                action?.Invoke();
                _btnClose.gameObject.SetActive(true);
            });
        }
        public void HideView(Action action = null)
        {
            Sequence s = DOTween.Sequence();
            // Scale is forced to one so the shrink always starts from full size, whatever state an
            // interrupted show left behind.
            _transform.localScale = Vector3.one;
            s.Append(_transform.DOScale(Vector3.zero, 0.3f));
            s.AppendCallback(() =>
            {
                action?.Invoke();
                // Scale is restored before deactivating so the node is left at normal size while
                // hidden.
                _transform.localScale = Vector3.one;
                _transform.gameObject.SetActive(false);
                _transform.parent.gameObject.SetActive(false);
            });
        }
    }

    public class PeriodItem : UIListElement
    {
        Text _labelText;
        Image _sprite;

        public PeriodItem()
        { }

        protected override void OnBind()
        {
            _labelText = this.transform.Find("LabelTime").GetComponent<Text>();
            _sprite = this.transform.Find("Sprite").GetComponent<Image>();
        }

        public void UpdateData(ColosseumPeriodItem data)
        {
            // Shows the start and end hours, each followed by the 点 hour character.
            _labelText.text = string.Format("{0}点-{1}点", data.StartHour, data.EndHour);

            var animalImagePath = IconUtil.GetAnimalAdoptIcon(data.AnimalNo);
            var sprite = Framework.Core.Manager<ResManager>.Instance.Load<Sprite>(animalImagePath);
            _sprite.sprite = sprite;
        }
    }

    public class PeriodApdater : IUIListAdapter<PeriodItem>
    {
        System.Collections.Generic.List<ColosseumPeriodItem> _data;
        public PeriodApdater()
        {
        }

        public void SetData(System.Collections.Generic.List<ColosseumPeriodItem> data)
        {
            _data = data;
        }

        public int GetElementCount()
        {
            // With no data the list shows zero rows.
            if (_data == null)
                return 0;
            return _data.Count;
        }

        public PeriodItem OnElementBind(RectTransform transform)
        {
            var element = new PeriodItem();
            element.Init(transform);
            return element;
        }
        public void OnElementRepaint(int index, PeriodItem element)
        {

        }
        public void OnElementUpdate(int index, PeriodItem element)
        {
            // The index must be below GetElementCount, because _data is indexed directly.
            element.UpdateData(_data[index]);
        }
    }
}
