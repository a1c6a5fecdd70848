/*
 * Runs the customer-service popup: it sends written feedback to the server, allowing one accepted
 * send every five minutes, and opens QQ chats with the contacts listed in the "QQ" game parameter.
 * OnLoad resets the send timestamp and wires the view's four callbacks to this module. OnOpen
 * splits the comma-separated contacts into _qqs and shows the second contact button only when
 * there are at least two. The two service buttons read their contacts from that array.
 */
using Game.Common;
using Framework.Core;
using System;
using Game.Common.FarmData;
using Game.Common.FarmConfigData;
using Framework.Native.Util;

namespace Game.Service
{
    public class ServiceModule : Module
    {
        private ServiceView _view;
        private long _preSendTime;

        public ServiceModule()
        {
        }

        public override void OnLoad(Bundle bundle)
        {
            // Zero lets the first send pass the five-minute check, because the current tick count
            // is far above the limit.
            _preSendTime = 0;

            var entity = Manager<ViewManager>.Instance.LoadViewEntity("ServiceView", null);
            _view = new ServiceView(entity);
            _view.OnCloseClick = OnCloseClick;
            _view.OnSendClick = OnSendClick;
            _view.OnService1Click = OnService1Click;
            _view.OnService2Click = OnService2Click;
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("ServiceView", null);
        }

        /// <summary>
        /// Contact list from the last OnOpen that found a "QQ" entry; index 0 feeds the first
        /// button and index 1 the second.
        /// </summary>
        string[] _qqs;

        public override void OnOpen(Bundle bundle)
        {
            _view.Show();

            var gameParamCache = CacheManager.GetData<GameParamConfig>();
            var config = gameParamCache.data.Find(x => x.ParamName == "QQ");
            if(config != null)
            {
                _qqs = config.ParamValue.Split(',');
                if (_qqs.Length > 1)
                {
                    _view.SetBtnService2Active(true);
                }
                else
                {
                    _view.SetBtnService2Active(false);
                }
            }
            else
            {
                _view.SetBtnService2Active(false);
            }
          
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
        }
        public void OnCloseClick()
        {
            _view.Hide(onComplete: () =>
            {
                CloseModule("Service", null);
            });
        }

        public void OnSendClick(string msg)
        {
            // Messages shorter than 10 characters are rejected with a toast before the rate check,
            // so they do not start the five-minute window; exactly 10 characters passes.
            if(string.IsNullOrEmpty(msg) || msg.Length < 10)
            {
                var bundle = new Bundle();
                bundle.StringValue = "发送内容请不要小于10个字符。";
                EventManager.Post("Toast", bundle);
                return;
            }

            var now = System.DateTime.Now.Ticks;
            int minuteLimit = 5;
            // Five minutes is 5 * TicksPerMinute = 3,000,000,000 ticks of 100 ns. The timestamp is
            // stored before the request goes out, so a send that later fails still blocks another
            // attempt for five minutes.
            if (now - _preSendTime > minuteLimit * TimeSpan.TicksPerMinute)
            {
                _preSendTime = now;
                var player = CacheManager.GetData<Game.Common.FarmData.Player>();
                var reqData = new Game.Common.FarmData.FeedbackCommitReq();
                reqData.Content = msg;
                reqData.PlayerID = player.PlayerID;
                // The response callback reports one of three outcomes by toast: a transport error,
                // a success that also clears the input, or a server error code with its message.
                Game.Common.FarmHttp.PostData<Game.Common.FarmData.FeedbackCommitResp>(Game.Common.FarmUrl.FeedbackCommit, reqData, (err, respData) =>
                {
                    if (err != null)
                    {
                        UnityEngine.Debug.Log($"提交失败");
                        var bundle = new Bundle();
                        bundle.StringValue = $"错误 {err}";
                        EventManager.Post("Toast", bundle);
                        return;
                    }

                    if(respData.ErrorCode == ErrorCode.Success)
                    {
                        UnityEngine.Debug.Log($"提交成功");
                        var bundle = new Bundle();
                        bundle.StringValue = $"发送成功，客服会第一时间回复您，请关注邮件";
                        EventManager.Post("Toast", bundle);

                        // Only success clears the text box, so after any failure the player's
                        // message is still there to send again.
                        _view.ClearEdit();

                    }
                    else
                    {
                        UnityEngine.Debug.Log($"提交失败");
                        var bundle = new Bundle();
                        bundle.StringValue = $"错误码 {respData.ErrorCode} {respData.Error}";
                        EventManager.Post("Toast", bundle);

                    }
                }, null, true);


            }
            else
            {
                UnityEngine.Debug.Log($"未过5分钟");
                var bundle = new Bundle();
                bundle.StringValue = $"稍等!每{minuteLimit}分钟只能发送一次哦！";
                EventManager.Post("Toast", bundle);
            }

        }

        public void OnService1Click()
        {
            var qq = _qqs[0];
            if (string.IsNullOrEmpty(qq))
            {
                return;
            }

            Framework.Native.Util.CommonUtil.OpenQQChat(qq);
        }

        public void OnService2Click()
        {
            // Index 1 exists only when OnOpen found two or more contacts, which is also the
            // condition that makes this button visible.
            var qq = _qqs[1];
            if (string.IsNullOrEmpty(qq))
            {
                return;
            }

            Framework.Native.Util.CommonUtil.OpenQQChat(qq);
        }
    }
}
