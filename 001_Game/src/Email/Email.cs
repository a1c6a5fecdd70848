/*
 * Runs the mailbox window. On open it fetches the player's mails into a master list and a per-tab
 * filtered list, and the player can read mails, claim their attachments and delete them through
 * server requests. Each fetch, tab change or delete rebuilds the filtered list from the master
 * list and resets or clamps the selected index. Claiming applies the rewarded items to the cached
 * player and posts change events. A one-key claim goes through claimable mails one at a time and
 * moves on whenever an "item.received" event arrives. The cached "HasNewMail" flag is recomputed
 * after fetches, reads and claims.
 */
using System.Collections.Generic;
using Framework.Core;
using Game.Common;
using Game.Common.UI;
using System;
using Game.Common.FarmData;
using UnityEngine;
using DG.Tweening;
using Game.Common.FarmConfigData;
using UnityEngine.UI;

namespace Game.Email
{
    /// <summary>
    /// Category codes compared against PlayerMail.MailType. The tab filter here uses only System
    /// and treats codes above 6 as the third tab.
    /// </summary>
    public class MailType
    {
        public const int Custom = 0;
        /// <summary>
        /// 押注积分奖励
        /// </summary>
        public const int FightBet = 1;
        /// <summary>
        /// 战斗赢得积分奖励
        /// </summary>
        public const int FightWin = 2;
        /// <summary>
        /// 排行榜
        /// </summary>
        public const int RankReward = 3;
        /// <summary>
        /// 任务
        /// </summary>
        public const int Mission = 4;
        /// <summary>
        /// 系统通知
        /// </summary>
        public const int System = 5;
    }

    /// <summary>
    /// State codes stored in PlayerMail.MailState. This code sets only Readed and Received. The
    /// delete and new-mail checks also look at Default and ReadAndReceived.
    /// </summary>
    public class MailState
    {
        /// <summary>
        /// 未读
        /// </summary>
        public const int Default = 0;
        /// <summary>
        /// 已读
        /// </summary>
        public const int Readed = 1;
        /// <summary>
        /// 已领取附件
        /// </summary>
        public const int Received = 2;
        /// <summary>
        /// 已读已领取附件
        /// </summary>
        public const int ReadAndReceived = 3;
        /// <summary>
        /// 已删除
        /// </summary>
        public const int Deleted = 4;
    }

    public class Email : Module, IEmailPresenter
    {
        private EmailView _view;
        /// <summary>
        /// Mails of the current tab, in server order. _selectIndex indexes into this list.
        /// </summary>
        private List<PlayerMail> _mailData = new List<PlayerMail>();
        /// <summary>
        /// Tab index: 0 shows all mails, 1 shows only System mails, and any other value shows mails
        /// whose type is above 6. It keeps its value between openings of the window.
        /// </summary>
        private int _currentClassicIndex = 0;
        private int _selectIndex = 0;
        /// <summary>
        /// Every fetched mail except expired type 11 mails. It is null until the first successful
        /// fetch.
        /// </summary>
        private List<PlayerMail> _allMailData;
        /// <summary>
        /// True while a one-key claim chain runs. It is cleared when no claimable mail is left,
        /// when a claim fails, or on close.
        /// </summary>
        bool _isOneKeyReceiveProgressing = false;

        public override void OnLoad(Bundle bundle)
        {
            RectTransform rect = ViewManager.Instance.LoadViewEntity("EmailView");
            _view = new EmailView(rect);
            _view.BindPresenter(this);
        }

        public override void OnUnload(Bundle bundle)
        {
            ViewManager.Instance.UnloadViewEntity("EmailView");
        }

        public override void OnOpen(Bundle bundle)
        {
            // Registered here and removed in OnClose, so the one-key chain only continues while
            // the window is open.
            EventManager.Register("item.received", OnGiftItemReceivedCallback);
            // The view receives the list before the fetch. The list is refilled in place when the
            // response arrives, and the view is refreshed at that point.
            _view.SetListData(_mailData);
            _selectIndex = 0;

            // The master list is cleared and rebuilt from each response, so reopening the window
            // does not keep stale mails.
            GetMyMailsReq getMyMailsReq = new GetMyMailsReq() { MinMailID = 0 };
            FarmHttp.PostData<GetMyMailsResp>(FarmUrl.GetMyMails, getMyMailsReq, (err, getMyMailsResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (getMyMailsResp.ErrorCode == ErrorCode.Success)
                {
                    if (_allMailData == null)
                    {
                        _allMailData = new List<PlayerMail>();

                    }
                    _allMailData.Clear();
                    for (int i = 0; i < getMyMailsResp.Mails.Count; i++)
                    {
                        var mail = getMyMailsResp.Mails[i];
                        //五分钟后会员赠送邮件失效
                        if(mail.MailType == 11 && mail.CreateTime.AddMinutes(5) < DateTime.Now)
                        {
                            continue;
                        }
                        _allMailData.Add(mail);
                    }
                    _mailData.Clear();
                    // Filters by the remembered tab, so a reopened window shows the last tab's
                    // list.
                    if (_currentClassicIndex == 0)
                    {
                        for (int i = 0; i < _allMailData.Count; i++)
                        {
                            var mail = _allMailData[i];
                            _mailData.Add(mail);
                        }
                    }
                    else if (_currentClassicIndex == 1)
                    {
                        for (int i = 0; i < _allMailData.Count; i++)
                        {
                            var mail = _allMailData[i];
                            if (mail.MailType == MailType.System)
                            {
                                _mailData.Add(mail);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < _allMailData.Count; i++)
                        {
                            var mail = _allMailData[i];
                            if (mail.MailType > 6)
                            {
                                _mailData.Add(mail);
                            }
                        }
                    }

                    // After a fetch the first mail of the tab is selected. If the tab is empty,
                    // the view gets null.
                    PlayerMail slectData = null;
                    if(_selectIndex < _mailData.Count)
                    {
                        slectData = _mailData[_selectIndex];
                    }
                    // An unread mail without attachments is marked read locally before the
                    // request, so CheckHasNewMail already counts it as read. Unread mails with
                    // attachments stay unread until they are claimed.
                    if (slectData != null && slectData.MailState == MailState.Default)
                    {
                        if (slectData.MailItems == null || slectData.MailItems.Count == 0)
                        {
                            slectData.MailState = MailState.Readed;
                            ReadMail(slectData);
                        }
                    }
                    _view.SetMailData(slectData);
                    _view.Refresh();
                    CheckHasNewMail();
                    // The window is shown only after a successful fetch. On a transport error or a
                    // failure code it stays hidden.
                    _view.Show(AnimationShowType.ShowFromBottom, 0.35f, Ease.OutBack);
                }
                else
                {
                    FarmHttp.ShowError(getMyMailsResp);
                }
            }, _view);
        }


        public override void OnClose(Bundle bundle)
        {
            // Posts "email.close" with an empty Bundle for other listeners, then hides without
            // animation.
            var bundleEmailClose = new Bundle();
            EventManager.Post("email.close", bundleEmailClose);

            EventManager.UnRegister("item.received", OnGiftItemReceivedCallback);
            _view.Hide();
            _isOneKeyReceiveProgressing = false;
        }

        /// <summary>
        /// Closing the module waits for the hide animation's completion callback.
        /// </summary>
        public void OnCloseClick()
        {
            Action onComplete = () =>
            {
                CloseModule("Email");
            };
            _view.Hide(AnimationHideType.HideToBottom, 0.35f, Ease.InBack, 0, onComplete);
        }

        /// <summary>
        /// Choosing the current tab again does nothing. Otherwise the selection resets to the first
        /// mail of the new tab, using the same filter rule as on open.
        /// </summary>
        public void OnToggleChange(int index)
        {
            if (_currentClassicIndex == index)
            {
                return;
            }
            _selectIndex = 0;
            _currentClassicIndex = index;
            _mailData.Clear();
            if (_currentClassicIndex == 0)
            {
                for (int i = 0; i < _allMailData.Count; i++)
                {
                    _mailData.Add(_allMailData[i]);
                }
            }
            else if (_currentClassicIndex == 1)
            {
                for (int i = 0; i < _allMailData.Count; i++)
                {
                    var mail = _allMailData[i];
                    if (mail.MailType == MailType.System)
                    {
                        _mailData.Add(mail);
                    }
                }
            }
            else
            {
                for (int i = 0; i < _allMailData.Count; i++)
                {
                    var mail = _allMailData[i];
                    if (mail.MailType > 6)
                    {
                        _mailData.Add(mail);
                    }
                }
            }
            PlayerMail slectData = null;
            if (_mailData.Count > 0)
            {
                slectData = _mailData[_selectIndex];
            }
            _view.SetMailData(slectData);
            if (slectData != null && slectData.MailState == MailState.Default)
            {
                if (slectData.MailItems == null || slectData.MailItems.Count == 0)
                {
                    slectData.MailState = MailState.Readed;
                    ReadMail(slectData);
                }
            }
            _view.SetListData(_mailData);

        }

        /// <summary>
        /// The index comes from the view and points into the current tab's list. The same
        /// read-marking rule as on open applies.
        /// </summary>
        public void OnMailItemClick(int index)
        {
            _selectIndex = index;
            var data = _mailData[_selectIndex];
            _view.SetMailData(data);
            if (data.MailState == MailState.Default)
            {
                if (data.MailItems == null || data.MailItems.Count == 0)
                {
                    data.MailState = MailState.Readed;
                    ReadMail(data);
                }
            }
            _view.Refresh();
        }

        /// <summary>
        /// Sends the read request without waiting on it. On success the new-mail flag is
        /// recomputed, and a failure code shows the server error.
        /// </summary>
        private void ReadMail(PlayerMail mail)
        {
            ReadMailReq req = new ReadMailReq() { MailID = mail.MailID };
            FarmHttp.PostData<ReadMailResp>(FarmUrl.ReadMail, req, (err, readMailResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (readMailResp.ErrorCode == ErrorCode.Success)
                {
                    CheckHasNewMail();
                }
                else
                {
                    FarmHttp.ShowError(readMailResp);
                }
            });
        }

        /// <summary>
        /// A mail counts as new when it is unread, or read but still holding attachments. For
        /// example, a read mail with two items counts, while a Received mail never does. The event
        /// is posted only when the result differs from the cached flag.
        /// </summary>
        private void CheckHasNewMail()
        {
            bool hasNewMail = false;
            for (int i = 0; i < _allMailData.Count; i++)
            {
                var mail = _allMailData[i];
                if (mail.MailState == MailState.Default || (mail.MailState == MailState.Readed && mail.MailItems != null && mail.MailItems.Count != 0))
                {
                    hasNewMail = true;
                    break;
                }
            }
            bool oldHasNewMail = CacheManager.GetData<bool>("HasNewMail");
            if(hasNewMail == oldHasNewMail)
            {
                return;
            }
            CacheManager.SetData("HasNewMail", hasNewMail);
            EventManager.Post("change.hasNewMail");

        }

        /// <summary>
        /// Claims one mail at a time. It scans the master list, not just the current tab, for the
        /// first unread or read mail with attachments, starts that claim and returns. An
        /// "item.received" event calls back here to continue, and a successfully claimed mail is
        /// Received, so later scans skip it. With mails A, B and C holding items, three rounds
        /// claim them in order and a fourth round finds none and clears the flag.
        /// </summary>
        public void OnOneKeyReceiveClick()
        {
            _isOneKeyReceiveProgressing = true;
            for (int i = 0; i < _allMailData.Count; i++)
            {
                var mail = _allMailData[i];
                if (mail.MailState == MailState.Default || mail.MailState == MailState.Readed)
                {
                    if (mail.MailItems != null && mail.MailItems.Count != 0)
                    {
                        ReceiveMail(mail);
                        return;
                    }
                }
            }
            _isOneKeyReceiveProgressing = false;
        }

        /// <summary>
        /// Ignores item events that are not part of a one-key chain.
        /// </summary>
        private void OnGiftItemReceivedCallback(Bundle bundle)
        {
            if (!_isOneKeyReceiveProgressing)
            {
                return;
            }
            OnOneKeyReceiveClick();
        }

        /// <summary>
        /// Claims the selected mail of the current tab.
        /// </summary>
        public void OnReceiveClick()
        {
            var mail = _mailData[_selectIndex];
            ReceiveMail(mail);
        }

        private void ReceiveMail(PlayerMail mail)
        {
            GainMailItemsReq gainMailItemsReq = new GainMailItemsReq() { MailID = mail.MailID };
            FarmHttp.PostData<GainMailItemsResp>(FarmUrl.GainMailItems, gainMailItemsReq, (err, gainMailItemsResp) =>
            {
                if (err != null)
                {
                    _isOneKeyReceiveProgressing = false;
                    return;
                }

                if (gainMailItemsResp.ErrorCode == ErrorCode.Success)
                {
                    // The mail is marked Received locally only after the server accepts the claim.
                    mail.MailState = MailState.Received;
                    _view.SetMailData(mail);
                    _view.Refresh();

                    var bundle = new Bundle();
                    // The Reward module receives the mail's item list as the Bundle object.
                    bundle.ObjectValue = mail.MailItems;
                    OpenModule("Reward", bundle);
                    var player = CacheManager.GetData<Player>();
                    for (int i = 0; i < mail.MailItems.Count; i++)
                    {
                        var newItem = mail.MailItems[i];
                        PlayerInfo.AddItem(newItem);
                        // Currency IDs 1 and 2 add the item count to Coin and Gold. IDs 4 and 5
                        // copy experience and VIP values from the player in the response instead
                        // of adding. A level change opens LevelUp, and a VIP level change shows a
                        // toast.
                        if (newItem.ItemFrom == ItemFromId.Currency && newItem.ItemID == 1)
                        {
                            player.Coin += newItem.ItemCount;
                            var bundleChangeCoin = new Bundle();
                            EventManager.Post("change.coin", bundleChangeCoin);
                        }
                        else if (newItem.ItemFrom == ItemFromId.Currency && newItem.ItemID == 4)
                        {
                            player.Exp = gainMailItemsResp.Player.Exp;
                            if (player.Level != gainMailItemsResp.Player.Level)
                            {
                                player.Level = gainMailItemsResp.Player.Level;
                                OpenModule("LevelUp");
                                EventManager.Post("change.level");
                            }
                        }
                        else if (newItem.ItemFrom == ItemFromId.Currency && newItem.ItemID == 5) //VIP
                        {
                            player.VIPExp = gainMailItemsResp.Player.VIPExp;
                            if (player.VipLevel != gainMailItemsResp.Player.VipLevel)
                            {
                                player.VipLevel = gainMailItemsResp.Player.VipLevel;
                                EventManager.Post("change.vipLevel");
                                Bundle vipLevel = new Bundle();
                                vipLevel.StringValue = $"恭喜您，您的VIP等级提升为{player.VipLevel}级";
                                EventManager.Post("Toast", vipLevel);
                            }
                        }
                        else if (newItem.ItemFrom == ItemFromId.Currency && newItem.ItemID == 2)
                        {
                            player.Gold += newItem.ItemCount;
                            EventManager.Post("change.redStone");
                        }
                        else if (newItem.ItemFrom == ItemFromId.Glove)
                        {
                            // Each glove item refetches the whole card list, so a mail with
                            // several glove items sends one request per item.
                            UpdateGlove();
                        }

                    }
                    // Recomputed because a mail that is now Received no longer counts as new.
                    CheckHasNewMail();

                }
                else
                {
                    _isOneKeyReceiveProgressing = false;
                    FarmHttp.ShowError(gainMailItemsResp);
                }
            }, _view);
        }

        /// <summary>
        /// Replaces the cached "PlayerItemCards" with the server's current cards. On an error the
        /// cache stays as it was.
        /// </summary>
        private void UpdateGlove()
        {
            GetMyCardsReq getMyItemCardsReq = new GetMyCardsReq();
            FarmHttp.PostData<GetMyCardsResp>(FarmUrl.GetMyCards, getMyItemCardsReq, (err, getMyCardResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (getMyCardResp.ErrorCode == ErrorCode.Success)
                {
                    CacheManager.SetData("PlayerItemCards", getMyCardResp.Result);
                }
                else
                {
                    FarmHttp.ShowError(getMyCardResp);
                }
            });
        }

        /// <summary>
        /// Removes mails that are claimed, or read without attachments, from the master list and on
        /// the server. Unread mails and read mails still holding items are kept, whatever the
        /// current tab.
        /// </summary>
        public void OnOneKeyDelClick()
        {
            // Iterates backwards so Remove does not shift mails not yet visited. The two state
            // checks exclude each other, so each mail is removed at most once.
            for (int i = _allMailData.Count - 1; i >= 0; i--)
            {
                var mail = _allMailData[i];
                if (mail.MailState == MailState.Received || mail.MailState == MailState.ReadAndReceived)
                {
                    _allMailData.Remove(mail);
                    // Delete requests are sent without waiting. The local lists do not depend on
                    // their replies.
                    DelMail(mail);
                }
                if (mail.MailState == MailState.Readed)
                {
                    if (mail.MailItems == null || mail.MailItems.Count == 0)
                    {
                        _allMailData.Remove(mail);
                        DelMail(mail);
                    }
                }
            }
            // Rebuilds the current tab with the same filter as on open and selects its first mail,
            // or null when the tab is empty.
            _selectIndex = 0;
            _mailData.Clear();
            if (_currentClassicIndex == 0)
            {
                for (int i = 0; i < _allMailData.Count; i++)
                {
                    _mailData.Add(_allMailData[i]);
                }
            }
            else if (_currentClassicIndex == 1)
            {
                for (int i = 0; i < _allMailData.Count; i++)
                {
                    var mail = _allMailData[i];
                    if (mail.MailType == MailType.System)
                    {
                        _mailData.Add(mail);
                    }
                }
            }
            else
            {
                for (int i = 0; i < _allMailData.Count; i++)
                {
                    var mail = _allMailData[i];
                    if (mail.MailType > 6)
                    {
                        _mailData.Add(mail);
                    }
                }
            }
            _view.SetListData(_mailData);
            PlayerMail selectData = null;
            if (_mailData.Count > 0)
            {
                selectData = _mailData[_selectIndex];
            }
            _view.SetMailData(selectData);
        }

        /// <summary>
        /// Unlike the one-key delete, this removes the mail from the lists only after the server
        /// confirms.
        /// </summary>
        public void OnDelClick()
        {
            var mail = _mailData[_selectIndex];

            DeleteMailReq req = new DeleteMailReq() { MailID = mail.MailID };
            FarmHttp.PostData<DeleteMailResp>(FarmUrl.DeleteMail, req, (err, deleteMailResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (deleteMailResp.ErrorCode == ErrorCode.Success)
                {
                    _mailData.Remove(mail);
                    _allMailData.Remove(mail);
                    // Clamps the selection when the last mail was deleted. With 3 mails and index
                    // 2 selected, the count becomes 2 and index 1 is selected. At index 0 the
                    // index stays 0, and an emptied list yields null below.
                    if (_selectIndex > 0 && _selectIndex > _mailData.Count - 1)
                    {
                        _selectIndex = _mailData.Count - 1;
                    }
                    _view.Refresh();

                    PlayerMail selectData = null;
                    if (_selectIndex < _mailData.Count)
                    {
                        selectData = _mailData[_selectIndex];
                    }
                    _view.SetMailData(selectData);
                }
                else
                {
                    FarmHttp.ShowError(deleteMailResp);
                }
            }, _view);
        }

        /// <summary>
        /// Sends the server-side delete for the one-key path. Success needs no local work because
        /// the mail was already removed.
        /// </summary>
        private void DelMail(PlayerMail mail)
        {
            DeleteMailReq req = new DeleteMailReq() { MailID = mail.MailID };
            FarmHttp.PostData<DeleteMailResp>(FarmUrl.DeleteMail, req, (err, deleteMailResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (deleteMailResp.ErrorCode == ErrorCode.Success)
                {

                }
                else
                {
                    FarmHttp.ShowError(deleteMailResp);
                }
            });
        }

        /// <summary>
        /// Returns the selected index into the current tab's list.
        /// </summary>
        public int GetSelectedIndex()
        {
            return _selectIndex;
        }
    }

}
