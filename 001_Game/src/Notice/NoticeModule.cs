/*
 * Drives the notice panel. OnLoad creates the view and binds this module as its presenter. OnOpen
 * fills the view from events cached under "GameEvents", or, when nothing is cached, from a server
 * request whose result is then cached. InitEvent keeps only events that are enabled and inside
 * their date window, hands them to the view, and loads the selected tab's picture; a coroutine
 * then preloads the rest. Tab, detail and close clicks come back through the presenter methods and
 * index into the same filtered list.
 */
using DG.Tweening;
using Framework.Core;
using Framework.Core.UI;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Game.Notice
{
    public class NoticeModule : Module, INoticePresenter
    {
        private NoticeView _view;
        /// <summary>
        /// Holds the filtered events in tab order, so indexes from the view's toggle group map
        /// directly onto this list.
        /// </summary>
        private List<GameEvent> _availableEvents = new List<GameEvent>();
        public NoticeModule()
        {

        }

        public override void OnLoad(Bundle bundle)
        {
            var transform = Manager<ViewManager>.Instance.LoadViewEntity("NoticeView");
            _view = new NoticeView(transform);
            _view.BindPresenter(this);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("NoticeView");
        }

        public override void OnOpen(Bundle bundle)
        {
            var cachedEvents = CacheManager.GetData<List<GameEvent>>("GameEvents");
            if (cachedEvents == null)
            {
                // Called with null so the view starts with every tab hidden until the request
                // returns.
                InitEvent(cachedEvents);
                FarmHttp.PostData<GetEventsResp>(FarmUrl.GetEvents, new GetEventsReq(), (err, getEventResp) =>
                {
                    // The view is shown even when the request fails, and in that case it keeps the
                    // empty tab set.
                    _view.Show();
                    if (err != null)
                    {
                        return;
                    }

                    if (getEventResp.ErrorCode == ErrorCode.Success)
                    {
                        CacheManager.SetData("GameEvents", getEventResp.Result);
                        InitEvent(getEventResp.Result);
                    }
                    else
                    {
                        var toastBundle = new Bundle();
                        toastBundle.StringValue = "获取公告信息失败";
                        EventManager.Post("Toast", toastBundle);
                    }
                }, _view);
            }
            else
            {
                InitEvent(cachedEvents);
                _view.Show();
            }
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
        }


        public void InitEvent(List<GameEvent> gameEvents)

        {
            // Resets to the first tab before SetEvents may move the selection to a popup event.
            _view.SetToggleIndex(0);
            _availableEvents.Clear();
            // Uses the local current time, and an event counts only when StartDate <= now <
            // EndDate. For example, with a start of 10:00 and an end of 12:00, 11:59 is kept and
            // 12:00 is dropped.
            var ticks = System.DateTime.Now.Ticks;
            for (int i = 0; gameEvents != null && i < gameEvents.Count; i++)

            {
                var eventInfo = gameEvents[i];
                if (eventInfo.IsEnabled == (int)EventEnabled.Closed)
                {
                    continue;
                }
                if (ticks >= eventInfo.EndDate.Ticks)
                {
                    continue;
                }
                if (ticks < eventInfo.StartDate.Ticks)
                {
                    continue;
                }
                _availableEvents.Add(eventInfo);
            }

            _view.SetEvents(_availableEvents);
            //第一张图片需要正常初始化
            if (_availableEvents.Count > 0)
            {
                var eventInfo = _availableEvents[_view.GetToggleIndex()];
                // Loads the picture of the tab that SetEvents selected.
                FarmTool.GetActivitySprite(eventInfo.EventID, eventInfo.IcoUrl, spriteFrame =>
                {

                    // Skips setting the picture if the view reports no game object by the time the
                    // picture arrives.
                    if (_view.gameObject != null)
                    {
                        _view.SetSprite(spriteFrame);
                    }
                });
                // Runs only when at least one event is available, which keeps the RemoveAt(0) in
                // the coroutine in range.
                Manager<CoroutineManager>.Instance.StartCoroutine(InitOhterSprite());
            }

        }


        System.Collections.IEnumerator InitOhterSprite()
        {
            // Once a full preload has finished, later opens skip it.
            if (CacheActivityTool.isLoaded)
                yield break;
            List<GameEvent> leftEvents = new List<GameEvent>();
            foreach (var eventItem in _availableEvents)
            {
                leftEvents.Add(eventItem);
            }
            // The first event is skipped here; a copy is taken so later changes to
            // _availableEvents don't affect this loop.
            leftEvents.RemoveAt(0);
            yield return new WaitForSeconds(1);
            foreach (var eventInfo in leftEvents)
            {
                // The loaded sprites are discarded here, and only the callback for the last event
                // sets isLoaded.
                if (eventInfo == leftEvents[leftEvents.Count - 1])
                {

                    FarmTool.GetActivitySprite(eventInfo.EventID, eventInfo.IcoUrl, spriteFrame =>
                    {
                        CacheActivityTool.isLoaded = true;
                    });
                }
                else
                {
                    FarmTool.GetActivitySprite(eventInfo.EventID, eventInfo.IcoUrl, spriteFrame =>
                    {
                    });
                }
            }
        }

        public void OnCloseClick()
        {
            System.Action callback = () =>
            {
                Module.CloseModule("Notice");
            };
            // Fades out over 0.35 s with InBack easing and no delay. The module is closed only in
            // the completion callback, so the animation is not cut short.
            _view.Hide(AnimationHideType.FadeOut, 0.35f, Ease.InBack, 0.00f, callback);
        }

        public void OnDetailClick()
        {

            // With no events there is no URL to open.
            if (_availableEvents.Count == 0)
                return;
            var index = _view.GetToggleIndex();
            var eventInfo = _availableEvents[index];
            Application.OpenURL(eventInfo.EventUrl);

        }

        public void OnToggleGroupChange(int index)
        {
            var eventInfo = _availableEvents[index];
            // Clears and hides the old picture first, so it is not shown under the new tab while
            // the new one loads.
            _view.SetSprite(null);
            FarmTool.GetActivitySprite(eventInfo.EventID, eventInfo.IcoUrl, spriteFrame =>
            {
                _view.SetSprite(spriteFrame);
            });
        }
    }
}
