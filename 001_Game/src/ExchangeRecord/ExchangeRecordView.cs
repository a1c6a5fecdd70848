/*
 * Builds the exchange record popup: a close button, an empty-state node and a grid list of
 * PlayerTreasure records. ExchangeRecordModule pushes data in through SetListData and SetEmpty.
 * RecordListAdapter gives the grid the row count and fills each RecordListItem by index. Each row
 * shows level, time, order number, amount, an icon and one of three state layouts.
 */
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Framework.Core.UI;
using Framework.Net.Http;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Game.Common.UI;
using Game.Common.FarmData;
using Game.Common;

namespace Game.ExchangeRecord
{
    public class ExchangeRecordView : UIView
    {
        private UIGridListView<RecordListItem> _listWidgetRecord;
        private RecordListAdapter _recordListAdapter;

        private Transform _nodeEmpty;
        public ExchangeRecordView(RectTransform transform) : base(transform)
        {
            Button btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(onCloseClick);

            this._nodeEmpty = this.transform.Find("Content/NodeEmpty");

            MonoBehaviourAdapter mba = this.transform.Find("Content/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
            this._listWidgetRecord = new UIGridListView<RecordListItem>();
            this._listWidgetRecord.InitMonoAdapter(mba);
            this._recordListAdapter = new RecordListAdapter();
            this._listWidgetRecord.SetListAdapter(this._recordListAdapter);

        }

        public void SetListData(List<PlayerTreasure> data)
        {
            // The adapter keeps the list reference, not a copy.
            this._recordListAdapter.SetData(data);
            this._listWidgetRecord.Repaint();

        }

        public void SetEmpty(bool active)
        {
            this._nodeEmpty.gameObject.SetActive(active);
        }

        /// <summary>
        /// Plays the 0.35 s pop-down hide first and closes the ExchangeRecord module only in its
        /// completion callback, so the module is not closed mid-animation.
        /// </summary>
        void onCloseClick()
        {
            Hide(AnimationHideType.PopDown, 0.35f, DG.Tweening.Ease.InBack, 0f, () =>
            {
                Manager<ModuleManager>.Instance.CloseModule("ExchangeRecord");
            });
        }
    }

    public class RecordListAdapter : IUIListAdapter<RecordListItem>
    {
        private List<PlayerTreasure> data;

        public RecordListAdapter()
        {
        }

        public void SetData(List<PlayerTreasure> data)
        {
            this.data = data;
        }

        public int GetElementCount()
        {
            // No data set yet means zero rows, and so does a null reply list.
            if (this.data == null) { return 0; }

            return this.data.Count;

        }

        public RecordListItem OnElementBind(RectTransform transform)
        {
            RecordListItem listElementRecord = new RecordListItem();
            listElementRecord.Init(transform);

            return listElementRecord;
        }

        public void OnElementRepaint(int index, RecordListItem element)
        {
        }

        public void OnElementUpdate(int index, RecordListItem element)
        {
            // Fills the row straight from data[index]; record rows have no click handler.
            element.UpdateData(data[index]);
        }

    }

    public class RecordListItem : UIListElement
    {
        private Text _labelLevel;
        private Text _labelTime;
        private Text _labelId;
        private UISwitchLayout _switchState;
        private Text _labelMoney;
        private Image _image;

        public RecordListItem()
        {

        }

        public void UpdateData(PlayerTreasure data)
        {
            // The level text is the TreasureID followed by the level suffix.
            this._labelLevel.text = string.Format("{0}级", data.TreasureID);
            this._labelTime.text = string.Format("{0}", data.RecordTime.ToString("yyyy/MM/dd  HH : mm : ss"));
            this._labelId.text = string.Format("订单号: {0}", data.RecordID);
            // State 1 selects layout 0 and state 2 selects layout 1; any other value, including 0,
            // falls to layout 2.
            if (data.RecordState == 1)
            {
                this._switchState.activeIndex = 0;
            }
            else if (data.RecordState == 2)
            {
                _switchState.activeIndex = 1;
            }
            else
            {
                _switchState.activeIndex = 2;
            }
            this._labelMoney.text = string.Format("{0}元", data.Yuan);

            // TreasureID 0 keeps the default red packet texture; any other ID gets its icon path
            // from IconUtil.GetRedpacketIcon.
            string tempPath = "Textures/IconRedpacket/hongbao";
            if (data.TreasureID != 0)
            {
                tempPath = IconUtil.GetRedpacketIcon(data.TreasureID);
            }
            Sprite tempSprite = Manager<ResManager>.Instance.Load<Sprite>(tempPath);
            this._image.sprite = tempSprite;
        }

        /// <summary>
        /// Looks up the row's widgets under Content; the state switcher sits on the child named
        /// Statu.
        /// </summary>
        protected override void OnBind()
        {
            this._image = this.transform.Find("Content/Sprite").GetComponent<Image>();
            this._labelLevel = this.transform.Find("Content/LabelLevel").GetComponent<Text>();
            this._labelMoney = this.transform.Find("Content/LabelMoney").GetComponent<Text>();
            this._labelId = this.transform.Find("Content/LabelId").GetComponent<Text>();
            this._labelTime = this.transform.Find("Content/LabelTime").GetComponent<Text>();
            this._switchState = this.transform.Find("Content/Statu").GetComponent<UISwitchLayout>();

        }
    }
}
