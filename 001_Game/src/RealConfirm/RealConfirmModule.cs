/*
 * Binds a mobile number, Alipay account and name to the player through an SMS code. OnLoad builds
 * the view and binds this module as its presenter. OnOpen shows either the confirmed details or an
 * empty form and resumes any code cooldown. OnCodeClick requests a code and starts a 60-second
 * countdown. OnBindClick submits the form. OnChangeClick reopens the form for a coin fee. The
 * number sent by OnBindClick is the one OnCodeClick stored, so a code must be requested before
 * binding.
 */
using Framework.Core;
using UnityEngine;
using Bundle = Framework.Core.Bundle;
using System.Collections;
using Game.Common;
using Game.Common.FarmData;

namespace Game.RealConfirm
{
    public class RealConfirmModule : Module, IRealConfirmPresenter
    {
        private RealConfirmView _view;
        private string _phoneNumber;
        private string _aliAcount;
        private string _name;
        /// <summary>
        /// Ticks (100 ns units) of the last accepted code request; it stays 0 until a request
        /// succeeds, which makes the remaining time strongly negative.
        /// </summary>
        private long _preGetCodeTime;
        private IEnumerator _updateTimeRoutine;
        private int _intervalCodeTime = 60;
        /// <summary>
        /// The coin cost checked before changing confirmed details and deducted after a successful
        /// rebind.
        /// </summary>
        private int CHANGE_COIN = 5000;

        public override void OnLoad(Bundle bundle)
        {
            var go = Manager<ViewManager>.Instance.LoadViewEntity("RealConfirmView");
            _view = new RealConfirmView(go);
            _view.BindPresenter(this);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("RealConfirmView");
        }

        public override void OnOpen(Bundle bundle)
        {
            _view.Show(AnimationShowType.FromRight, 0.35f);
            // Dividing the tick difference by 1e7 gives elapsed seconds. For example, 15.2 s
            // elapsed gives ceil(44.8) = 45 remaining, and any value of 0 or less means the
            // cooldown is over.
            var seconds = Mathf.CeilToInt(_intervalCodeTime - (System.DateTime.Now.Ticks - _preGetCodeTime) / 10000000f);
            if (seconds <= 0)
            {
                StopTimeCount();
            }
            else
            {
                StartTimeCount();
            }
            Player player = CacheManager.GetData<Player>();
            // The form is shown as unconfirmed only when both the Alipay account and the mobile
            // are empty.
            if (string.IsNullOrEmpty(player.AlipayAccount) && string.IsNullOrEmpty(player.Mobile))
            {
                _view.SetConfirm(false);
                _view.SetEditAliAccount(string.Empty);
                _view.SetEditTelephone(string.Empty);
                _view.SetEditName(string.Empty);
            }
            else
            {
                _view.SetConfirm(true);
                _view.SetAliAccount(player.AlipayAccount);
                _view.SetTelephone(player.Mobile);
                _view.SetName(player.PlayerName);
            }
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
            // Stops the countdown coroutine so it does not keep updating the view after the module
            // closes.
            StopTimeCount();
        }

        public void OnCloseClick()
        {
            // The module is closed only when the slide-out animation completes.
            _view.Hide(AnimationHideType.ToLeft, 0.35f, complete: () =>
            {
                CloseModule("RealConfirm");
            });
        }

        public void OnChangeClick()
        {
            Player player = CacheManager.GetData<Player>();
            // The balance is checked here, but no coins are taken until a later bind succeeds.
            if (player.Coin < CHANGE_COIN)
            {
                Bundle bundle = new Bundle();
                bundle.StringValue = "金币不足无法修改";
                EventManager.Post("Toast", bundle);
                return;
            }
            
            Bundle dialogBundle = new Bundle();
            dialogBundle.StringValue = $"是否花费{CHANGE_COIN}阳光币修改信息？";
            dialogBundle.stringDict["ok"] = "确定";
            dialogBundle.stringDict["cancel"] = "取消";
            // Confirming only switches to the form, prefilled with the current details; nothing is
            // charged at this step.
            dialogBundle.callbackDict["ok"] = (() =>
            {
                _view.SetConfirm(false);
                _view.SetEditAliAccount(player.AlipayAccount);
                _view.SetEditTelephone(player.Mobile);
                _view.SetEditName(player.PlayerName);
            });
            EventManager.Post("Dialog", dialogBundle);
        }

        public void OnBindClick()
        {
            // The mobile sent below is the one captured by the last OnCodeClick, not the current
            // contents of the phone field.
            var code = _view.GetCode();
            _aliAcount = _view.GetAliAccount();
            _name = _view.GetName();
            // Empty account, name or code ends the call quietly, with no toast.
            if (string.IsNullOrEmpty(_aliAcount))
            {
                return;
            }

            if (string.IsNullOrEmpty(_name))
            {
                return;
            }
            if (string.IsNullOrEmpty(code))
            {
                return;
            }

            var req = new EndBindMobileReq()
            {
                Mobile = _phoneNumber,
                PlayerName = _name,
                AlipayAccount = _aliAcount,
                SmsCode = code
            };
            FarmHttp.PostData<EndBindMobileResp>(FarmUrl.EndBindMobile, req, (err, respData) =>
            {
                // A transport error ends the callback without any message.
                if (err != null) return;
                if (respData != null && respData.ErrorCode == ErrorCode.Success)
                {
                    Player player = CacheManager.GetData<Player>();
                    // The fee applies only when the player already had an Alipay account, so a
                    // first bind is free and a later change costs CHANGE_COIN.
                    if (!string.IsNullOrEmpty(player.AlipayAccount))
                    {
                        player.Coin -= CHANGE_COIN;
                        EventManager.Post("change.coin");
                    }
                    // The cached Player is updated locally, so the confirmed panel reflects the
                    // new values without another request.
                    player.Mobile = _phoneNumber;
                    player.AlipayAccount = _aliAcount;
                    player.PlayerName = _name;
                    Bundle bundle = new Bundle();
                    bundle.StringValue = "绑定完成！";
                    EventManager.Post("Toast", bundle);
                    _view.SetConfirm(true);
                    _view.SetAliAccount(player.AlipayAccount);
                    _view.SetTelephone(player.Mobile);
                    _view.SetName(player.PlayerName);
                }
                else
                {
                    // Error code 502 gets a busy toast; every other error goes to
                    // FarmHttp.ShowError.
                    if (respData.ErrorCode == 502)
                    {
                        Bundle bundle = new Bundle();
                        bundle.StringValue = "系统繁忙！";
                        EventManager.Post("Toast", bundle);
                    }
                    else
                    //显示错误信息
                    FarmHttp.ShowError(respData);
                }
            }, _view, true);
        }

        public void OnCodeClick()
        {
            _phoneNumber = _view.GetPhoneNumber();
            // Only the length is checked, so any 11-character text is accepted as a number.
            if (_phoneNumber.Length != 11)
            {
                Bundle bundle = new Bundle();
                bundle.StringValue = "请输入正确的手机号码";
                EventManager.Post("Toast", bundle);
                return;
            }

            var req = new BeginBindMobileReq()
            {
                Mobile = _phoneNumber
            };
            FarmHttp.PostData<BeginBindMobileResp>(FarmUrl.BeginBindMobile, req, (err, respData) =>
            {
                if (err != null) return;
                if (respData != null && respData.ErrorCode == ErrorCode.Success)
                {
                    Bundle bundle = new Bundle();
                    bundle.StringValue = "发送成功等待接收手机验证码！";
                    EventManager.Post("Toast", bundle);
                    // The cooldown starts only after the server accepts the request, so a failed
                    // request leaves the button usable.
                    _preGetCodeTime = System.DateTime.Now.Ticks;
                    StartTimeCount();
                }
                else
                {
                    if (respData.ErrorCode == 502)
                    {
                        Bundle bundle = new Bundle();
                        bundle.StringValue = "系统繁忙！";
                        EventManager.Post("Toast", bundle);
                    }
                    else
                        FarmHttp.ShowError(respData);
                }
            }, _view, true);
        }

        private void StartTimeCount()
        {
            _view.SetBtnCodeEnable(false);
            // The label is set at once so it shows a count in the same frame, before the coroutine
            // first runs.
            var seconds = Mathf.CeilToInt(_intervalCodeTime - (System.DateTime.Now.Ticks - _preGetCodeTime) / 10000000f);
            var labelStr = $"{seconds}秒后可获取";
            _view.SetCodeLabel(true, labelStr);
            // The enumerator is kept so that StopTimeCount can stop this exact coroutine.
            _updateTimeRoutine = UpdateCountTime();
            StartCoroutine(_updateTimeRoutine);
        }

        private IEnumerator UpdateCountTime()
        {
            while (true)
            {
                var seconds = Mathf.CeilToInt(_intervalCodeTime - (System.DateTime.Now.Ticks - _preGetCodeTime) / 10000000f);
                // The check is for below zero, so a remaining time between -1 and 0 s shows "0"
                // for up to one more second before the countdown stops.
                if (seconds < 0)
                {
                    StopTimeCount();
                }
                else
                {
                    var labelStr = $"{seconds}秒后可获取";
                    _view.SetCodeLabel(true, labelStr);
                }
                // Yielding null re-evaluates once per frame.
                yield return null;
            }
        }

        private void StopTimeCount()
        {
            // This can run when no countdown is active, as OnOpen does when the cooldown has
            // already passed; it still resets the label and enables the button.
            if (_updateTimeRoutine != null)
            {
                StopCoroutine(_updateTimeRoutine);
                _updateTimeRoutine = null;
            }
            _view.SetCodeLabel(false, "获取验证码");
            _view.SetBtnCodeEnable(true);
        }
    }
}
