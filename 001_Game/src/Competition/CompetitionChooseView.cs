/*
 * Shows a popup for picking which livestock to send into a fight. It has a header image of the
 * current animal and a grid of candidates, each with icon, weight and configured name. Choices go
 * out to an ICompetitionPresenter: tapping an entry reports its index through ChooseListAdapter,
 * and OK calls OnConfirmFight. The presenter's GetSelectIndex decides which entry shows its
 * selection marker. SetPresenter has to be called before the grid updates, because the adapter is
 * attached there and its update step calls the presenter without a null check.
 */
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Game.Competition
{
    internal class CompetitionChooseView : UIView
    {
        ICompetitionPresenter presenter;
        UIGridListView<ChooseListItem> _listWidgetChoose;
        ChooseListAdapter _chooseListAdapter;
        Image _labelSprite;

        public CompetitionChooseView(RectTransform transform) : base(transform)
        {

            var btnCancel = this.transform.Find("Content/BtnCancel").GetComponent<Button>();
            btnCancel.onClick.AddListener(OnCloseClick);

            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(OnCloseClick);

            var btnOk = this.transform.Find("Content/BtnOk").GetComponent<Button>();
            // OK does nothing until SetPresenter has run. Cancel and close only hide the view and
            // tell the presenter nothing.
            btnOk.onClick.AddListener(() =>
            {
                if (presenter != null)
                    presenter.OnConfirmFight();
            });
            _labelSprite = this.transform.Find("Content/Animal/Sprite").GetComponent<Image>();
            // The grid is driven through a MonoBehaviourAdapter that is added to the ScrollView
            // object while the view is built.
            var scrollView = this.transform.Find("Content/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
            _listWidgetChoose = new UIGridListView<ChooseListItem>();
            _listWidgetChoose.InitMonoAdapter(scrollView);

            _chooseListAdapter = new ChooseListAdapter();
        }

        public void SetPresenter(ICompetitionPresenter presenter)
        {
            this.presenter = presenter;
            _chooseListAdapter.SetPresenter(presenter);
            // The adapter goes to the grid only now, after it holds the presenter, because its
            // OnElementUpdate asks the presenter for the selected index.
            _listWidgetChoose.SetListAdapter(_chooseListAdapter);
        }

        public void SetCurrentAnimal(int animalNo)
        {
            var iconPath = IconUtil.GetAnimalIcon(animalNo);
            var sprite = Manager<ResManager>.Instance.Load<Sprite>(iconPath);
            _labelSprite.sprite = sprite; ;
        }

        public void SetListData(List<LiveStock> data)
        {
            // The adapter keeps the caller's list object itself rather than a copy, so later
            // changes to that list appear when the grid next updates.
            _chooseListAdapter.SetData(data);
            _listWidgetChoose.Repaint();
        }

        /// <summary>
        /// Keeps the current data list. Use it when only presenter state, such as the selected
        /// index, has changed, since each entry reads that index during OnElementUpdate.
        /// </summary>
        public void RefreshListData()
        {
            _listWidgetChoose.Refresh();
        }

        void OnCloseClick()
        {
            this.Hide();
        }
    }
    public class ChooseListAdapter : IUIListAdapter<ChooseListItem>
    {
        List<LiveStock> _data;
        ICompetitionPresenter presenter;
        public ChooseListAdapter()
        {
        }

        public void SetPresenter(ICompetitionPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetData(List<LiveStock> data)
        {
            _data = data;
        }
        public int GetElementCount()
        {
            // With no data set, the grid gets zero entries instead of failing on a null list.
            if (_data == null)
                return 0;
            return _data.Count;
        }

        public ChooseListItem OnElementBind(RectTransform transform)
        {
            var element = new ChooseListItem();
            element.Init(transform);
            // The handler is attached once per bound element and reads element.index only when
            // clicked, so it reports whichever row the element shows at that moment.
            element.btn.onClick.AddListener(() =>
            {
                OnClick(element);
            });
            return element;
        }
        /// <summary>
        /// All per-row content is written in OnElementUpdate, so repaint has nothing to do here.
        /// </summary>
        public void OnElementRepaint(int index, ChooseListItem element)
        {
        }
        public void OnElementUpdate(int index, ChooseListItem element)
        {
            // Every update asks the presenter for the selected index, so the presenter must be set
            // before the grid first updates.
            var selectIndex = presenter.GetSelectIndex();
            element.UpdateData(selectIndex, _data[index]);
        }

        void OnClick(ChooseListItem element)
        {
            presenter.OnFightAnimalClick(element.index);
        }
    }

    public class ChooseListItem : UIListElement
    {
        Image _spriteIcon;
        Text _labelWeight;
        Text _labelName;
        Transform _nodeSelect;
        public Button btn;

        public ChooseListItem()
        {
        }

        public void UpdateData(int selectIndex, LiveStock data)
        {
            // Only the entry whose index equals the selected index shows NodeSelect. For example,
            // a select index of 2 lights the third entry and hides the marker on all the others.
            _nodeSelect.gameObject.SetActive(selectIndex == this.index);
            // Weight is shown as the number followed by the jin unit character, so a weight of 12
            // becomes "12斤".
            _labelWeight.text = string.Format("{0}斤", data.Weight);

            var iconPath = IconUtil.GetAnimalIcon(data.AnimalNo);
            var sprite = Manager<ResManager>.Instance.Load<Sprite>(iconPath);
            _spriteIcon.sprite = sprite;

            var animalConfig = CacheManager.GetData<AnimalConfig>();
            // The display name comes from the first cached AnimalConfig entry with the same
            // AnimalNo.
            var animalItem = animalConfig.data.Find((x) => x.AnimalNo == data.AnimalNo);
            _labelName.text = animalItem.AnimalName;
        }

        protected override void OnBind()
        {
            _nodeSelect = transform.Find("NodeSelect");
            _labelWeight = transform.Find("LabelWeight").GetComponent<Text>();
            _labelName = transform.Find("LabelName").GetComponent<Text>();
            _spriteIcon = transform.Find("Sprite").GetComponent<Image>();
            // The Button is on the element's own root, and OnElementBind wires it to the click
            // handler.
            btn = transform.GetComponent<Button>();
        }
    }
}
