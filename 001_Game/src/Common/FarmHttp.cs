/*
 * Static HTTP layer for the game server. PostData turns a request object into JSON, sends it to
 * GameConfig.ServerUrl plus a path, can raise HttpMask, and maps the reply text onto the caller's
 * BaseResp subtype. Login builds a LoginReq from PlayerInfo, posts it through PostData, caches the
 * reply and keeps the session id that later PostData calls send as X-Session. A reply with error
 * code 402 clears the logged-in flag: guests log in again and the request is resent, while other
 * users are told to quit.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;
using Framework.Core;
using Game.Common.UI;
using Framework.Net;
using Framework.Net.Http;
using Framework.Native.Util;
using Game.Common.FarmData;
namespace Game.Common
{
    public class FarmHttp
    {
        /// <summary>
        /// True between sending a login and handling its reply; Login calls made in that window go
        /// into waitingLogin instead of sending a second request.
        /// </summary>
        static bool isLogining = false;
        /// <summary>
        /// Set after a successful login and cleared by any PostData reply with code 402, so the
        /// next Login sends a fresh request instead of returning the cached reply.
        /// </summary>
        static bool isLogined = false;
        /// <summary>
        /// Holds callers queued during a running login. The reply handler merges them into its own
        /// callback and then nulls this field.
        /// </summary>
        static Action<string, LoginResp> waitingLogin;
        /// <summary>
        /// Taken from a successful LoginResp. While it is null, as before the first login, PostData
        /// sends no X-Session header.
        /// </summary>
        public static string sessionId;
        public static long deltaNetTime = 0L;

        public static void Login(Action<string, Game.Common.FarmData.LoginResp> onComplete)
        {

            // A call made while a login is running is answered when that login ends; one made
            // after success is answered at once with the stored reply.
            if (isLogining)
            {
                waitingLogin += onComplete;
                return;
            }

            if (isLogined)
            {
                if (onComplete != null)
                {
                    onComplete(null, CacheManager.GetData<LoginResp>());
                }
                return;
            }


            // Set before the request is built, so every Login call made until the reply arrives is
            // queued.
            isLogining = true;
            PlayerInfo info = PlayerInfo.Instance;

            string url = FarmUrl.Login;
            int referee = 0;
            string platform = string.Empty;
            string platformArgs = string.Empty;
            string deviceModel = string.Empty;
            string deviceId = string.Empty;

            string playerId = info.PlayerId.Value;
            int id = 0;
            if (string.IsNullOrEmpty(playerId) == false)
            {
                id = int.Parse(playerId);
            }

            // WeChat logins send platform "wx" with PlayerInfo.code, zero any stored id and add
            // the device model and id. Other login types leave these fields empty.
            if (PlayerInfo.loginType == LoginType.WeChat)
            {
                platform = "wx";
                platformArgs =PlayerInfo.code;
                id = 0;
                deviceModel = CommonUtil.GetDeviceModel();
                deviceId = CommonUtil.DeviceId;
                Debug.Log("wechat login");
            }

            LoginReq req = new LoginReq
            {
                PlayerID = id,
                PlatformArgs = platformArgs,
                Platform = platform,
                Mobile = string.Empty,
                DeviceModel = deviceModel,
                DeviceID = deviceId,
                ChannelCode = string.Empty,
                Referee = referee
            };

            Debug.Log("DeviceModel:" + req.DeviceModel + "    DeviceID:" + req.DeviceID);

            PostData<LoginResp>(url, req, (err, resp) => {

                // This runs before any branch, so every queued caller gets the same err and resp,
                // whether the login succeeded or failed. A Login made from inside one of these
                // callbacks starts a new round and is not added to this list.
                isLogining = false;
                onComplete += waitingLogin;
                waitingLogin = null;


                // 通信异常
                if (err != null)
                {
                    Debug.Log(err);

                    if (onComplete != null)
                    {
                        onComplete(err, resp);
                    }

                    return;
                }

                // 本地缓存登陆数据
                CacheManager.SetData<LoginResp>(resp);

                // 处理错误码
                if (resp != null && resp.ErrorCode != ErrorCode.Success)
                {
                    if (onComplete != null)
                    {
                        onComplete(err, resp);
                    }

                    return;
                }

                // 处理自己的id
                isLogined = true;
                sessionId = resp.SessionID;

                // For guests, the server-assigned PlayerID is stored, so the next login sends it
                // instead of 0.
                if (PlayerInfo.loginType == LoginType.Guest)
                {
                    info.PlayerId.Value = resp.PlayerID.ToString();
                }

                if (onComplete != null)
                {
                    onComplete(err, resp);
                }
            });
        }

        public static void Logout()
        {
            // The reply is ignored, and sessionId and isLogined are left as they are.
            PostData<LogoutResp>(FarmUrl.Logout, new LogoutReq(), (err, resp) => {

            });
        }
        //*********************************************

        public static void ShowError(BaseResp resp)
        {
            // NetBusy replies show nothing. Any other reply shows its code and message, and a null
            // reply shows fixed text, as a Dialog event with one ok button.
            Bundle bundle = new Bundle();
            if (resp != null)
            {
                if (resp.ErrorCode == ErrorCode.NetBusy)
                {
                    return;
                }

                bundle.StringValue = string.Format("错误码:{0},{1}", resp.ErrorCode, resp.Error);
            }
            else
            {
                bundle.StringValue = "请求错误！";
            }

            bundle.stringDict["ok"] = "确定";

            EventManager.Post("Dialog", bundle);
        }

        public static void GetConfig(string url,Action<string, string> onResponse)
        {

            // GetConfig does not go through PostData. It sets no X-Session header or mask itself
            // and hands the raw reply string to onResponse.
            url = GameConfig.ServerUrl + url;

            HttpClient.Get(url,onResponse);
        }

        /// <summary>
        /// Every request is sent with PUT carrying a JSON body. The login body is hidden in logs.
        /// When isShowLoading is true, input is blocked until the reply arrives.
        /// </summary>
        public static void PostData<T>(string url, System.Object data, Action<string, T> onResponse, UIView responseView = null, bool isShowLoading = true) where T : BaseResp
        {
            string requestUrl = GameConfig.ServerUrl + url;

            string json = data != null ? JsonMapper.ToJson(data) : null;
            Debug.Log(string.Format("发送HTTP请求 url: {0}, data: {1}", requestUrl, url == FarmUrl.Login ? "***" : json));

            byte[] buf = System.Text.Encoding.UTF8.GetBytes(json);
            UnityWebRequest request = UnityWebRequest.Put(requestUrl, buf);
            request.SetRequestHeader("content-type", "application/json");
            if (sessionId != null)
            {
                request.SetRequestHeader("X-Session", sessionId);
            }

            // Each OnRequestStart here is matched by one OnRequestEnd at the top of the callback,
            // which reads the same isShowLoading argument, so HttpMask's counter balances.
            if (isShowLoading)
            {
                HttpMask.Instance.OnRequestStart();
            }

            HttpClient.Request(request, (err, response) =>
            {

                if (isShowLoading)
                {
                    HttpMask.Instance.OnRequestEnd();
                }


                // 通信异常
                if (err != null)
                {
                    Bundle bundle = new Bundle();
                    bundle.StringValue = err;
                    EventManager.Post("Dialog", bundle);

                    if (responseView == null)
                    {
                        if (onResponse != null)
                        {
                            onResponse(err, null);
                        }
                    }
                    else if (responseView.gameObject != null)
                    {
                        if (onResponse != null)
                        {
                            onResponse(err, null);
                        }
                    }
                }
                else
                {
                    Debug.Log(string.Format("<color=white>收到HTTP回复</color> url: {0}, data：{1}", requestUrl, url == FarmUrl.Login ? "***" : response));

                    if (url == FarmUrl.Login)
                    {
                        // Stores server time minus local time in ticks. If the server is two
                        // seconds ahead, this stores 20,000,000, since a tick is 100 nanoseconds.
                        deltaNetTime=DateTime.Parse(request.GetResponseHeader("Date")).Ticks- DateTime.Now.Ticks;
                    }

                    T resp = JsonMapper.ToObject<T>(response);

                    // 超时
                    if (resp.ErrorCode == 402)
                    {
                        Debug.LogWarning(string.Format("收到HTTP回复：{0}", response));
                        isLogined = false;

                        if (PlayerInfo.loginType == LoginType.Guest)
                        {
                            Bundle bundle = new Bundle();
                            bundle.StringValue = "登陆失效,重新登陆!";
                            bundle.stringDict["ok"] = "确定";
                            bundle.callbackDict["ok"] = () =>
                            {

                                // Pressing ok calls Login, which sends a new login because
                                // isLogined was cleared. On success, the same url, data, callback,
                                // view and mask flag are posted again, so the original caller gets
                                // the replayed reply. On failure, the same bundle is posted again
                                // with new text and the same ok callback, so each press retries.
                                Login((errMsg, loginResp) =>
                                {
                                    if (errMsg != null || loginResp.ErrorCode != ErrorCode.Success)
                                    {
                                        bundle.StringValue = "登陆失败,重试!";
                                        EventManager.Post("Dialog", bundle);
                                        return;
                                    }
                                    PostData<T>(url, data, onResponse, responseView, isShowLoading);
                                });
                            };


                            EventManager.Post("Dialog", bundle);
                        }
                        else
                        {
                            Bundle bundle = new Bundle();
                            bundle.StringValue = "登陆失效,请退出后重新登陆!";
                            bundle.stringDict["ok"] = "确定";
                            bundle.callbackDict["ok"] = () =>
                            {
                                Application.Quit();
                            };
                            EventManager.Post("Dialog", bundle);
                        }
                        return;
                    }


                    // err is null here, so a non-success ErrorCode other than 402 reaches the
                    // callback as (null, resp) and is left to it, for example through ShowError.
                    if (responseView == null)
                    {
                        if (onResponse != null)
                        {
                            onResponse(err, resp);
                        }
                    }
                    else if (responseView.gameObject != null)
                    {
                        if (onResponse != null)
                        {
                            onResponse(err, resp);
                        }
                    }
                }
            });
        }
    }
}
