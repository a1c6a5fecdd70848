/*
 * Shows the player's eligible animals in a grid where each tap toggles an animal's choice flag,
 * and the OK button hands the selection to the presenter. ChooseListPresenter feeds the grid from
 * a list reference owned by the presenter, and ChooseListItem draws one animal. The selection
 * lives on the LiveStock objects themselves, which is what the presenter reads on confirm.
 */
using Framework.Core.MonoBehaviourAdapter;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Game.Common;
using Game.Common.FarmData;
using Framework.Core;
using Text = UnityEngine.UI.Text;
using FarmConfigData = Game.Common.FarmConfigData;

namespace Game.Arena {
    public class ArenaChooseView : UIView {
        private IArenaPresenter presenter;

        //消息列表
        private UIGridListView<ChooseListItem> _listWidgetChoose;
        private ChooseListPresenter _chooseListAdapter;

        /// <summary>
        /// Cancel only hides the view and leaves flags set. OK goes to the presenter and is ignored
        /// until BindPresenter has run.
        /// </summary>
        public ArenaChooseView(RectTransform transform) : base(transform) {
            var btnClose = transform.Find("Content/BtnCancel").GetComponent<Button>();
            btnClose.onClick.AddListener(() => {
                OnCloseClick();
            });

            var btnOk = transform.Find("Content/BtnOk").GetComponent<Button>();
            btnOk.onClick.AddListener(() => {
                if(presenter != null)
                {
                    presenter.OnFightAnimalChooseConfirm();
                }
            });

            var listTransform = transform.Find("Content/ScrollView");
            var listWidgetAdapter = listTransform.gameObject.AddComponent<MonoBehaviourAdapter>();
            _listWidgetChoose = new UIGridListView<ChooseListItem>();
            _chooseListAdapter = new ChooseListPresenter();
            _listWidgetChoose.InitMonoAdapter(listWidgetAdapter);
            _listWidgetChoose.SetListAdapter(_chooseListAdapter);
        }

        /// <summary>
        /// The adapter needs the presenter too, so it can report taps.
        /// </summary>
        public void BindPresenter(IArenaPresenter presenter)
        {
            this.presenter = presenter;
            _chooseListAdapter.SetPresenter(presenter);
        }

        /// <summary>
        /// Keeps the caller's list itself rather than a copy, so later changes to it show up on
        /// RefreshList.
        /// </summary>
        public void SetListData(List<LiveStock> liveStocks)
        {
            _chooseListAdapter.SetData(liveStocks);
            _listWidgetChoose.Repaint();
        }

        public void RefreshList()
        {
            _listWidgetChoose.Refresh();
        }

        private void OnCloseClick()
        {
            Hide();
        }
    }

    public class ChooseListPresenter : IUIListAdapter<ChooseListItem>
    {
        IArenaPresenter presenter;
        private List<LiveStock> liveStocks;
        public ChooseListPresenter()
        {

        }

        public void SetPresenter(IArenaPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetData(List<LiveStock> liveStocks)
        {
            this.liveStocks = liveStocks;
        }

        /// <summary>
        /// An adapter with no data yet reports zero rows.
        /// </summary>
        public int GetElementCount()
        {
            if(liveStocks == null)
            {
                return 0;
            }
            return liveStocks.Count;
        }

        /// <summary>
        /// The click handler is attached once per bound element and reads the element's index at
        /// click time, not at bind time.
        /// </summary>
        public ChooseListItem OnElementBind(RectTransform transform)
        {
            var listElement = new ChooseListItem();
            listElement.Init(transform);
            listElement.btn.onClick.AddListener(() =>
            {
                OnClick(listElement);
            });
            return listElement;
        }

        public void OnElementRepaint(int index, ChooseListItem element)
        {

        }

        public void OnElementUpdate(int index, ChooseListItem element)
        {
            var stock = liveStocks[index];
            element.UpdateData(stock);
        }

        /// <summary>
        /// Notifies the presenter first, then flips IsChoosed on the shared LiveStock and shows or
        /// hides the marker. A second tap on the same animal clears the flag again.
        /// </summary>
        void OnClick(ChooseListItem element)
        {
            var index = element.index;
            var stock = liveStocks[index];
            presenter.OnFightAnimalChoose(stock);

            stock.IsChoosed = !stock.IsChoosed;
            element.nodeChoose.gameObject.SetActive(stock.IsChoosed);
        }
    }

    public class ChooseListItem : UIListElement
    {
        public Button btn;

        public Transform nodeChoose;

        private LiveStock _data;

        private Image _sprite;
        private Text _labelWeight;
        private Text _labelName;
        public ChooseListItem() {
        }

        /// <summary>
        /// Weight is shown with a 斤 suffix. The name comes from the animal config entry with the
        /// same AnimalNo, and the icon path comes from IconUtil, drawn at the sprite's native size.
        /// </summary>
        public void UpdateData(LiveStock data) {
            _data = data;
            _labelWeight.text = string.Format("{0}斤", _data.Weight);
            var animalConfig = CacheManager.GetData<FarmConfigData.AnimalConfig>();
            var animalItem = animalConfig.data.Find((x) => { return x.AnimalNo == data.AnimalNo; });
            _labelName.text = animalItem.AnimalName;
            nodeChoose.gameObject.SetActive(data.IsChoosed);
            var resPath = IconUtil.GetAnimalIcon(data.AnimalNo);
            var sp = Manager<ResManager>.Instance.Load<Sprite>(resPath);

            _sprite.sprite = sp;
            _sprite.SetNativeSize();
        }

        /// <summary>
        /// Looks up the button on the element root, and the marker, icon and labels among its
        /// children.
        /// </summary>
        protected override void OnBind() {
            btn = transform.GetComponent<Button>();
            nodeChoose = transform.Find("NodeSelect");
            _sprite = transform.Find("Sprite").GetComponent<Image>();
            _labelWeight = transform.Find("LabelWeight").GetComponent<Text>();
            _labelName = transform.Find("LabelName").GetComponent<Text>();
        }
    }
}
