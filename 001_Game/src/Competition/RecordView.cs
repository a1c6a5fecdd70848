/*
 * Shows a list of contest records, each row with an animal icon, contest ID, start time, a joined
 * marker and an over/not-over state. RecordView owns the list widget and a RecordListAdapter.
 * SetPresenter passes the presenter through the adapter to each row when the row is bound, while
 * SetData followed by RefreshRecordList feeds and redraws the rows. The row view buttons and the
 * close button call back into ICompetitionPresenter, and both are ignored while no presenter is
 * set.
 */
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Framework.Core.UI;
using Game.Common;
using Game.Common.FarmData;
using Game.Common.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Game.Competition
{
    public class RecordView
    {
        Transform transform;
        ICompetitionPresenter presenter;
        UIVerticalView<RecordItem> _listWidgetRecord;
        RecordListAdapter _recordListAdapter;

        public RecordView(Transform transform)
        {
            this.transform = transform;
            var btnClose = transform.Find("BtnClose").GetComponent<Button>();
            // The close button does not hide the view itself; it leaves that to the presenter
            // through OnRecordClose.
            btnClose.onClick.AddListener(() =>
            {
                if (presenter != null)
                    presenter.OnRecordClose();
            });

            var scrollView = this.transform.Find("ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
            _listWidgetRecord = new UIVerticalView<RecordItem>();
            _listWidgetRecord.InitMonoAdapter(scrollView);

            _recordListAdapter = new RecordListAdapter();
        }

        public void SetAcive(bool active)
        {
            transform.gameObject.SetActive(active);
        }

        public void SetPresenter(ICompetitionPresenter presenter)
        {
            this.presenter = presenter;
            _recordListAdapter.SetPresenter(presenter);
            // Rows receive the presenter when they are bound, so this must run before the list
            // first binds rows. A row bound earlier keeps a null presenter, and its view button
            // does nothing.
            _listWidgetRecord.SetListAdapter(_recordListAdapter);
        }

        /// <summary>
        /// Only stores the list; call RefreshRecordList afterwards to show it.
        /// </summary>
        public void SetData(List<ContestInfo> contestInfos)
        {
            _recordListAdapter.SetData(contestInfos);
        }

        public void RefreshRecordList()
        {
            _listWidgetRecord.Refresh();
        }

        /// <summary>
        /// No animation runs, so the action is called right after the object is activated.
        /// </summary>
        public void ShowView(Action action = null)
        {
            transform.gameObject.SetActive(true);
            action?.Invoke();
        }
        public void HideView(Action action = null)
        {
            transform.gameObject.SetActive(false);
            action?.Invoke();
        }

        /// <summary>
        /// Only drops references. Listeners already added to the buttons stay on the scene objects.
        /// </summary>
        public void Dispose()
        {
            transform = null;
            presenter = null;
            _listWidgetRecord = null;
            _recordListAdapter = null;
        }
    }

    public class RecordItem : UIListElement
    {
        ICompetitionPresenter presenter;
        public Button _btnView;
        Image _imgAnimal;
        Transform _nodeJoin;
        Text _labelId;
        UISwitchLayout _imgState;
        Text _labelTime;

        public RecordItem()
        {

        }

        public void SetPresenter(ICompetitionPresenter presenter)
        {
            this.presenter = presenter;
        }

        protected override void OnBind()
        {
            _btnView = transform.Find("BtnView").GetComponent<Button>();
            _imgAnimal = transform.Find("ImgAnimal").GetComponent<Image>();
            _labelId = transform.Find("LabelID").GetComponent<Text>();
            _labelTime = transform.Find("LabelTime").GetComponent<Text>();
            _imgState = transform.Find("State").GetComponent<UISwitchLayout>();
            _nodeJoin = transform.Find("Join");
        }

        public void UpdateData(ContestInfo contestInfo)
        {
            var iconPath = IconUtil.GetAnimalIcon(contestInfo.AnimalNo);
            var sprite = Manager<ResManager>.Instance.Load<Sprite>(iconPath);
            _imgAnimal.sprite = sprite;
            _labelId.text = contestInfo.ContestID.ToString();
            // Start time uses the 24-hour HH:mm:ss pattern with escaped literal colons.
            _labelTime.text = contestInfo.StartTime.ToString(@"HH\:mm\:ss");
            _nodeJoin.gameObject.SetActive(contestInfo.IsJoin);
            // State index 0 means the contest window has passed, and 1 means it has not.
            _imgState.activeIndex = (CheckOver(contestInfo.StartTime) ? 0 : 1);
            // Old listeners are cleared because UpdateData can run again on the same element for a
            // different record. Without this, one tap would fire once for each record the element
            // had shown.
            _btnView.onClick.RemoveAllListeners();
            _btnView.onClick.AddListener(() =>
            {
                if (presenter != null)
                    presenter.OnRecordViewBtnClick(contestInfo);
            });
        }

        bool CheckOver(DateTime startTime)
        {
            // A contest counts as over 350 seconds after its start, since 10,000,000 ticks make
            // one second and the code multiplies by 35 × 10. A 12:00:00 start, for example, is
            // over from 12:05:50 by local DateTime.Now.
            var endTime = startTime.Ticks + 35 * 10000000L * 10;
            return DateTime.Now.Ticks > endTime;
        }
    }

    public class RecordListAdapter : IUIListAdapter<RecordItem>
    {
        List<ContestInfo> _data;
        List<int> _states;
        ICompetitionPresenter presenter;
        public RecordListAdapter()
        {
        }

        public void SetPresenter(ICompetitionPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetData(List<ContestInfo> data)
        {
            _data = data;
        }

        public int GetElementCount()
        {
            if (_data == null)
                return 0;
            return _data.Count;
        }

        public RecordItem OnElementBind(RectTransform transform)
        {
            var element = new RecordItem();
            element.Init(transform);
            // Each row keeps whatever presenter the adapter holds at the moment it is bound.
            element.SetPresenter(presenter);
            return element;
        }
        public void OnElementRepaint(int index, RecordItem element)
        {

        }
        public void OnElementUpdate(int index, RecordItem element)
        {
            element.UpdateData(_data[index]);
        }
    }
}
