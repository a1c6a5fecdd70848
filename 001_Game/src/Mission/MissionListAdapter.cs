/*
 * Feeds mission rows to a list view. SetData stores the list, and GetElementCount reports its
 * size. OnElementBind builds a MissionListItem for each row transform and hooks its two buttons.
 * OnElementUpdate fills that item from the matching MissionData, and button clicks reach the
 * presenter as row indexes.
 */
using Framework.Core.UI;
using Game.Common.UI;
using Game.Common.FarmData;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;

namespace Game.Mission
{
    //任务列表ListView
    public class MissionListAdapter : IUIListAdapter<MissionListItem>
    {
        /// <summary>
        /// Only the reference is stored, and a null list counts as zero rows.
        /// </summary>
        private List<MissionData> _data;
        private IMissionPresenter presenter;
         
        //设置数据
        public void SetData(List<MissionData> data)
        {
            this._data = data;
        }

        //设置回调
        public void SetPresenter(IMissionPresenter presenter)
        {
            this.presenter = presenter;
        }

        //获取Item数量
        public int GetElementCount()
        {
            if (_data == null)
                return 0;

            return _data.Count;
        }

        //初始化时候调用，设置view相关事件
        public MissionListItem OnElementBind(RectTransform transform)
        {
            var element = new MissionListItem();
            element.Init(transform);
            // Each lambda reads element.index when the click happens, not when the element is
            // bound, so it reports whatever index the element holds at that moment.
            element.btnReceive.onClick.AddListener(() => { OnReceiveClick(element.index); });
            element.btnDone.onClick.AddListener(() => { OnDoneClick(element.index); });
            return element;
        }

        public void OnElementRepaint(int index, MissionListItem element)
        {
            
        }

        //设置Item中的数据
        public void OnElementUpdate(int index, MissionListItem element)
        { 
            // Expects index to be below GetElementCount; there is no bounds check here.
            element.UpdateData(_data[index]);
        }


        //领取奖励按钮
        private void OnReceiveClick(int index)
        {
            // A click that arrives before SetPresenter has run is ignored.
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
    }
}
