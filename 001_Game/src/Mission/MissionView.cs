/*
 * Shows a fixed panel of three mission rows with close and refresh buttons, and forwards clicks to
 * the bound presenter. The constructor builds the rows from Content/Item0 to Item2. SetLisItem
 * fills them and hooks their buttons on its first call only. The refresh button and the refresh
 * cost label are shown or hidden together.
 */
using Framework.Core.UI;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Game.Common.FarmData;
using System;

namespace Game.Mission
{
    //我的任务界面
    public class MissionView:UIView
    {
        /// <summary>
        /// Becomes true once SetLisItem has attached the row listeners, so later calls only refresh
        /// the data.
        /// </summary>
        private bool isInit;
        private IMissionPresenter presenter;
        private List<MissionListItem> _listMissionItem;
        private Button _btnRefresh;
        private Text _labelSign;
        public MissionView(UnityEngine.RectTransform transform)
            : base(transform)
        {
            isInit = false;
            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            // The presenter is read when the click happens, so BindPresenter may run after
            // construction; clicks before that are ignored.
            btnClose.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnCloseClick();
                }
            });

            _btnRefresh = this.transform.Find("Content/BtnRefresh").GetComponent<Button>();
            _btnRefresh.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnMissionRefresh();
                }
            });

            _labelSign = this.transform.Find("Content/LabelSign").GetComponent<Text>();

            _listMissionItem = new List<MissionListItem>();
            for (int i = 0; i < 3; i++)
            {
                string path = string.Format("Content/Item{0}", i);
                var newItem = new MissionListItem();
                newItem.Init(this.transform.Find(path) as UnityEngine.RectTransform);
                UnityEngine.Debug.Log(this.transform.Find(path).name);
                _listMissionItem.Add(newItem);
            }
             
        }


        //初始化回调
        public void BindPresenter(IMissionPresenter presenter)
        {
            this.presenter = presenter;
        }


        public void SetListData(List<MissionData> data)
        {

        }


        //设置Item
        public void SetLisItem(List<MissionData> datas)
        {
            // Expects at least three entries; a null entry is logged and still passed to
            // UpdateData.
            for (int i = 0; i < 3; i++)
            {
                if (datas[i] == null)
                {
                    UnityEngine.Debug.Log("Can't Find Data! Index is " + i);
                }
                // Copies i so each lambda captures its own row index. Capturing the loop variable
                // itself would give every button the value 3 once the loop ends.
                int index = i;
                _listMissionItem[i].UpdateData(datas[i]);
                //相关回调只添加一次
                if (!isInit)
                { 
                    // Without the isInit check, each refresh would add another listener, and one
                    // click would call the presenter several times.
                    _listMissionItem[i].btnReceive.onClick.AddListener(() => { OnReceiveClick(index); });
                    _listMissionItem[i].btnDone.onClick.AddListener(() => { OnDoneClick(index); });
                }
            }
            isInit = true;
        }


        //领取奖励按钮
        private void OnReceiveClick(int index)
        {
            if (presenter != null)
            {
                presenter.OnMissionItemReceive(index);
            }
        }

        //提交任务按钮
        private void OnDoneClick(int index)
        {
            if (presenter != null)
            {
                presenter.OnMissionItemDeliver(index);
            }
        }

        //设置刷新任务醒目文字
        public void SetRefreshCost(int value)
        {
            // For example, a value of 50 shows "(刷新任务将消耗50阳光币！)".
            _labelSign.text = string.Format("(刷新任务将消耗{0}阳光币！)", value);
        }

        public void SetRefreshActive(bool active)
        {
            _btnRefresh.gameObject.SetActive(active);
            _labelSign.gameObject.SetActive(active);
        }
    }
}
