/*
 * Shows the player's real-product exchange records in a scrolling grid and fills each row from a
 * PlayerRealProduct. RealExchangeRecordView builds a UIGridListView backed by a
 * DefaultUIListAdapter and adds a MonoBehaviourAdapter to the scroll view. The caller pushes
 * records in through SetListData and decides separately, with SetEmpty, whether the empty-state
 * node shows. RecordListItem is the row type: OnBind looks up its child widgets once, and
 * UpdateData rewrites the texts, the state layout and the product image each time a record is
 * bound to the row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.RealExchangeRecord
{
    public class RealExchangeRecordView : Game.Common.UI.UIView
    {
        /// <summary>
        /// Raised by the close button; while the owner leaves it unset, the click does nothing.
        /// </summary>
        public System.Action OnCloseClick;

        Game.Common.UI.UIGridListView<RecordListItem> _listWidgetRecord;
        Game.Common.UI.DefaultUIListAdapter<RecordListItem, Game.Common.FarmData.PlayerRealProduct> _recordListAdapter;

        UnityEngine.Transform _nodeEmpty;

        public RealExchangeRecordView(RectTransform transform) : base(transform)
        {
            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<UnityEngine.UI.Button>();
            btnClose.onClick.AddListener(() =>
            {
                if (OnCloseClick != null)
                {
                    OnCloseClick();
                }
            });
            _nodeEmpty = this.transform.Find("Content/NodeEmpty");

            // The list widget runs through this adapter component, so the component is added to
            // the ScrollView object before InitMonoAdapter receives it.
            var monoAdapter = this.transform.Find("Content/ScrollView").gameObject.AddComponent<Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter>();
            _listWidgetRecord = new Game.Common.UI.UIGridListView<RecordListItem>();
            _listWidgetRecord.InitMonoAdapter(monoAdapter);
            _recordListAdapter = new Game.Common.UI.DefaultUIListAdapter<RecordListItem, Game.Common.FarmData.PlayerRealProduct>();
            _listWidgetRecord.SetListAdapter(_recordListAdapter);
        }

        public void SetListData(List<Game.Common.FarmData.PlayerRealProduct> data)
        {
            // The adapter must hold the new list before Repaint, which redraws the rows from the
            // adapter's data.
            _recordListAdapter.SetData(data);
            _listWidgetRecord.Repaint();
        }

        /// <summary>
        /// Nothing here is derived from the list given to SetListData; the caller chooses the
        /// state, for example passing true when it has no records.
        /// </summary>
        public void SetEmpty(bool active)
        {
            _nodeEmpty.gameObject.SetActive(active);
        }
    }

    public class RecordListItem : Game.Common.UI.DefaultUIListElement<Game.Common.FarmData.PlayerRealProduct>
    {
        UnityEngine.UI.Text _labelTime;
        UnityEngine.UI.Text _labelId;

        Framework.Core.UI.UISwitchLayout _switchLayoutState;

        UnityEngine.UI.Text _labelCardNo;

        UnityEngine.UI.Image _sprite;

        UnityEngine.UI.Text _textName;

        /// <summary>
        /// Last record bound to this row; the sprite callback compares it by reference with the
        /// record it was started for.
        /// </summary>
        Game.Common.FarmData.PlayerRealProduct _data;

        public RecordListItem()
        {
        }

        /// <summary>
        /// Relies on the widget fields that OnBind has already looked up.
        /// </summary>
        public override void UpdateData(Game.Common.FarmData.PlayerRealProduct data)
        {
            this._data = data;
            this._labelCardNo.text = string.Format("{0}", data.Note);
            this._labelTime.text = string.Format("{0}", data.RecordTime.ToString("yyyy/MM/dd  HH:mm:ss"));
            this._labelId.text = string.Format("订单号: {0}", data.RecordID);
            this._textName.text = data.ProductName;
            // Picks the page of the state layout: RecordState 2 shows page 1, while 1 and every
            // other value show page 0.
            if (data.RecordState == 1)
            {
                _switchLayoutState.activeIndex = 0;
            }
            else if (data.RecordState == 2)
            {
                _switchLayoutState.activeIndex = 1;
            }
            else
            {
                _switchLayoutState.activeIndex = 0;
            }

            // The picture URL comes from the cached exchange config, matched on ProductID; with no
            // match the method returns and the row keeps whatever sprite it showed before.
            var config = Game.Common.CacheManager.GetData<Game.Common.FarmConfigData.RealProductExchangeConfig>();
            var configItem = config.data.Find(x => x.ProductID == data.ProductID);
            if (configItem == null)
            {
                return;
            }
            // The image arrives asynchronously, so a null or failed sprite leaves the previous
            // image in place, and a picture arriving after the row was recycled is ignored.
            Game.Common.FarmTool.GetNetSprite(configItem.ImgUrl, (sprite) =>
            {
                if (sprite && this._data == data)
                {
                    this._sprite.sprite = sprite;
                }
            });
        }

        protected override void OnBind()
        {
            this._sprite = transform.Find("Content/Sprite").GetComponent<UnityEngine.UI.Image>();
            this._labelCardNo = transform.Find("Content/LabelCardNo").GetComponent<UnityEngine.UI.Text>();
            this._labelId = transform.Find("Content/LabelId").GetComponent<UnityEngine.UI.Text>();
            this._labelTime = transform.Find("Content/LabelTime").GetComponent<UnityEngine.UI.Text>();
            this._switchLayoutState = transform.Find("Content/Statu").GetComponent<Framework.Core.UI.UISwitchLayout>();
            this._textName = transform.Find("Content/LabelName").GetComponent<UnityEngine.UI.Text>();
            var btnCopy = transform.Find("Content/BtnCopy").GetComponent<UnityEngine.UI.Button>();
            btnCopy.onClick.AddListener(OnCopyClick);
        }

        /// <summary>
        /// Only posts a "Toast" event with a fixed message through EventManager.
        /// </summary>
        private void OnCopyClick()
        {
            var bundle = new Framework.Core.Bundle();
            bundle.StringValue = "复制成功";
            Framework.Core.EventManager.Post("Toast", bundle);
        }
    }
}
