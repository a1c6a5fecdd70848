/*
 * Drives the daily sign-in screen. It fetches or reuses the cached PlayerSignInfoResp, works out
 * today's slot from the sign count and last sign time, and paints two rows of seven cards, a
 * normal row and a paid row. A normal sign-in posts a request. On success it updates the cached
 * sign info in place and opens the Reward module with the items, which are also added to the
 * player. The paid row needs today's normal sign-in and an unlocked paid feature, and unlocking
 * costs SignPay from the player's Gold. Both paid paths end in OnPaySignCallback, which grants the
 * paid slots from the old PaySign up to Num.
 */
namespace Game.Sign
{
    using Framework.Core;
    using Game.Common;
    using Game.Common.FarmConfigData;
    using Game.Common.FarmData;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class SignModule : global::Framework.Core.Module, ISignPresenter
    {
        SignView _view;

        SignToastView _signToastView;

        public SignModule()
        {
        }
        
        public override void OnLoad(Bundle bundle)
        {
            // Both views are built once per load and bound to this module as their presenter.
            // OnUnload releases the same two entities by name.
            RectTransform transform = Manager<ViewManager>.Instance.LoadViewEntity(SignView.VIEW_NAME);
            this._view = new SignView(transform);
            this._view.BindPresenter(this);

            RectTransform toasrtransForm = Manager<ViewManager>.Instance.LoadViewEntity("SignToastView");
            this._signToastView = new SignToastView(toasrtransForm);
            this._signToastView.BindPresenter(this);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity(SignView.VIEW_NAME);

            Manager<ViewManager>.Instance.UnloadViewEntity("SignToastView");
        }

        public override void OnOpen(global::Framework.Core.Bundle bundle)
        {
            // The sign info is fetched only when it is not cached yet. Later opens reuse the
            // cached object, which the sign-in callbacks change in place rather than refetching.
            PlayerSignInfoResp resp = CacheManager.GetData<PlayerSignInfoResp>();
            if (resp == null)
            {
                global::Game.Common.FarmData.PlayerSignInfoReq req = new global::Game.Common.FarmData.PlayerSignInfoReq();

                FarmHttp.PostData<global::Game.Common.FarmData.PlayerSignInfoResp>(
                FarmUrl.PlayerSignInfo, req,
                (err, playerSignInfoResp) =>
                {
                    // The view is shown before the error checks, so it appears even when the
                    // request fails, just without Init having filled its cards.
                    this._view.Show();
                    if (err != null) { return; }

                    if (playerSignInfoResp.ErrorCode == ErrorCode.Success)
                    {
                        CacheManager.SetData(playerSignInfoResp);
                        Init(playerSignInfoResp);
                    }
                    else
                    {
                        FarmHttp.ShowError(playerSignInfoResp);
                    }
                },
                this._view, true);
            }
            else
            {
                this._view.Show();
                Init(resp);
            }
        }

        public override void OnClose(global::Framework.Core.Bundle bundle)
        {
            this._view.Hide();
        }

        //进入游戏的时候，声明签到类，如果为null就初始化数据
        private void Init(PlayerSignInfoResp playerSignInfoResp)
        {
            // Missing sign info gets defaults whose last sign time is a year back. Today then
            // counts as not signed, and Num 0 puts today on the first slot.
            if (playerSignInfoResp.SignInfo == null)
            {
                playerSignInfoResp.SignInfo = new PlayerSignin();
                playerSignInfoResp.SignInfo.IsPay = 0; //未开通补签付卡
                playerSignInfoResp.SignInfo.Num = 0;//上次签到 0
                playerSignInfoResp.SignInfo.CreateTime = System.DateTime.Now; //注册时间 为初始化时间
                playerSignInfoResp.SignInfo.LastTime = System.DateTime.Now.AddYears(-1); //上次签到时间加个-1年
                playerSignInfoResp.SignInfo.PaySign = 0;  //上次补签次数
                playerSignInfoResp.SignInfo.PaySignTime = System.DateTime.Now.AddYears(-1);  //上次补签时间 加个-1年
            }

            DateTime now = System.DateTime.Now;
            DateTime lastd = playerSignInfoResp.SignInfo.LastTime;
            DateTime created = playerSignInfoResp.SignInfo.CreateTime;
            // Compares year, month and day, so a sign-in made late in the evening no longer counts
            // after midnight.
            bool isTodayAlreadySign = now.Year == lastd.Year && now.Month == lastd.Month && now.Day == lastd.Day;//判断是否已经签到

           

            // Counts calendar days from creation to today inclusively, so created today gives 1
            // and created yesterday gives 2. A creation date after today gives 0 or less and gets
            // 7 added, so created tomorrow gives 0, then 7.
            int createdToNowDayCount = (new DateTime(now.Year, now.Month, now.Day)  - new DateTime(created.Year, created.Month, created.Day)).Days + 1;
            if (createdToNowDayCount <= 0)
            {
                createdToNowDayCount += 7;
            }
            this._view.SetSignDay(createdToNowDayCount);//显示底下的签到时间
            bool isYesterdayNeedSignPay;//昨天是否激活
            if (isTodayAlreadySign)
            {
                // After today's sign-in this is true only if PaySign has caught up with the new
                // Num. Before it, PaySign must exceed Num.
                isYesterdayNeedSignPay = playerSignInfoResp.SignInfo.PaySign == playerSignInfoResp.SignInfo.Num;
            }
            else
            {
                isYesterdayNeedSignPay = playerSignInfoResp.SignInfo.PaySign > playerSignInfoResp.SignInfo.Num;
            }

            // Once today is signed, Num already counts today, so the current slot is Num - 1. For
            // example, Num 3 unsigned gives todayDay 3, so slots 0 to 2 get 0, slot 3 gets 1 and
            // slots 4 to 6 get 2. Num 3 signed gives todayDay 2, so slots 0 to 2 all get 0.
            int todayDay = isTodayAlreadySign ? playerSignInfoResp.SignInfo.Num - 1 : playerSignInfoResp.SignInfo.Num;

            for (int i = 0; i < 7; i++)
            {
                int status;
                if (i < todayDay)
                {
                    status = 0;
                }
                else if (i == todayDay)
                {
                    status = isTodayAlreadySign ? 0 : 1;
                }
                else
                {
                    status = 2;
                }
                // 设置第一行小卡片为签到状态

                this._view.SetSignItem(0, i, status);
                // Quests is indexed by i for the normal row and by i + 7 for the paid row. It must
                // therefore hold at least 14 entries, each with at least one reward item, and only
                // the first item is shown on the card.
                QuestView data = playerSignInfoResp.Quests[i];
                Item itemData = data.RewardItems[0];
                this._view.SetSignItemGiftCount(0, i, itemData.ItemCount);

                string giftIcon = IconUtil.GetItemIconPath(itemData.ItemFrom, itemData.ItemID);
                Sprite icon = Manager<ResManager>.Instance.Load<Sprite>(giftIcon);

                this._view.SetSignItemGift(0, i, icon);

                //签到补签

                int state2;
                if (i < todayDay)
                {
                    state2 = i < playerSignInfoResp.SignInfo.PaySign ? 0 : 1;//先判读昨天是否需要补签 i小 就是之前 i = 今天 就判断是否已经签到 i大 就是未选中状态

                    //i小，昨天无论如何往前都是0 ，i大于昨天显示激活(红钻签到没有选中状态) 
                }
                else if (i == todayDay)
                {
                    state2 = isYesterdayNeedSignPay ? 0 : 1;
                }
                else
                {
                    state2 = 2;
                }
                // 设置第二行小卡片为签到状态
                this._view.SetSignItem(1, i, state2);
                QuestView data2 = playerSignInfoResp.Quests[i + 7];
                Item itemData2 = data2.RewardItems[0];
                this._view.SetSignItemGiftCount(1, i, itemData2.ItemCount);
                string giftIcon2 = IconUtil.GetItemIconPath(itemData2.ItemFrom, itemData2.ItemID);
                Sprite icon2 = Manager<ResManager>.Instance.Load<Sprite>(giftIcon2);
                // A null Unity object converts to false, so a paid-row card whose icon fails to
                // load keeps its current sprite. The normal row sets its icon without this check.
                if (icon2) //icon2不为null 
                {
                    this._view.SetSignItemGift(1, i, icon2);
                }
                
            }
        }

        public void OnCloseClick()
        {
            // Closing goes through the module system by name, and OnClose then hides the view.
            Module.CloseModule("Sign");
        }

        //点击签到按钮
        public void OnSignClick(int level, int index)
        {
            // Without cached sign info there is nothing to update, so clicks before the first
            // successful fetch are ignored.
            PlayerSignInfoResp playerSignInfoResp = CacheManager.GetData<PlayerSignInfoResp>();
            if (playerSignInfoResp == null)
            {
                return;
            }
            if (level == 0)//普通签到
            {
                SignInReq req = new SignInReq();

                FarmHttp.PostData<SignInResp>(
                   FarmUrl.SignIn, req, (err, signInResp) =>
                   {
                       if (err != null) { return; }

                       if (signInResp.ErrorCode == ErrorCode.Success)
                       {
                           // Marks only the clicked card, using the index the view passed in
                           // rather than recomputing today's slot.
                           this._view.SetSignItem(0, index, 0);

                           // Updating Num and LastTime locally keeps later checks against this
                           // cached object consistent without a refetch, such as the paid-row
                           // guard below.
                           playerSignInfoResp.SignInfo.Num++;
                           playerSignInfoResp.SignInfo.LastTime = DateTime.Now;

                           // Rewards come from Quests[index], the normal row. All of its items are
                           // copied into a new list that the Reward module shows and that is also
                           // added to the player.
                           List<global::Game.Common.FarmConfigData.Item> datas = playerSignInfoResp.Quests[index].RewardItems;
                           List<global::Game.Common.FarmConfigData.Item> items = new List<global::Game.Common.FarmConfigData.Item>();
                           for (int i = 0; i < datas.Count; i++)
                           {
                               global::Game.Common.FarmConfigData.Item item = datas[i];
                               items.Add(item);
                           }

                           Bundle rewardBundle = new Bundle();
                           rewardBundle.ObjectValue = items;
                           Module.OpenModule("Reward", rewardBundle);
                           PlayerInfo.AddItems(items);
                       }
                       else
                       {
                           FarmHttp.ShowError(signInResp);
                       }
                   }, this._view, true);
            }
            else 
            {

                DateTime now = DateTime.Now;
                DateTime lastd = playerSignInfoResp.SignInfo.LastTime;
                // Paid sign-in is allowed only after today's normal sign-in, checked with the same
                // full date comparison as Init.
                bool isTodayAlreadySign = now.Year == lastd.Year && now.Month == lastd.Month && now.Day == lastd.Day;
                if (!isTodayAlreadySign) //如果今天没有签到
                {
                    Bundle bundle = new Bundle();
                    bundle.StringValue = "请先完成普通签到！";
                    EventManager.Post("Dialog", bundle);
                    return;
                }
                //进阶签到
              
                if (playerSignInfoResp.SignInfo == null || playerSignInfoResp.SignInfo.IsPay == 0) //未开通
                {
                    // If the paid feature is not unlocked, the toast with the SignPay price is
                    // shown and no request is sent.
                    string payDesc = string.Format("4  进阶签到开启需要{0}红宝石！", playerSignInfoResp.SignPay);
                    this._signToastView.SetToast(payDesc); //打开补签小卡片
                    this._signToastView.Show(AnimationShowType.SHOW_ZOOM_IN, .35f, global::DG.Tweening.Ease.OutBack);
                    return;
                }
                // With the feature unlocked, IsPay 0 asks to make up paid slots up to the current
                // Num. Local state changes only in OnPaySignCallback after success.
                var payReq = new PaySignInReq { IsPay = 0, PaySign = playerSignInfoResp.SignInfo.Num }; //补上次没有签上的
                FarmHttp.PostData<PaySignInResp>(FarmUrl.PaySignIn, payReq, (err, paySignInResp) =>
                {
                    if (err != null) { return; }

                    if (paySignInResp.ErrorCode == ErrorCode.Success)
                    {
                        OnPaySignCallback();
                    }
                    else
                    {
                        FarmHttp.ShowError(paySignInResp);
                    }
                }, this._view, true);
            }
        }


        public void OnOpenPaySignClick()
        {
            global::Game.Common.FarmData.PlayerSignInfoResp playerSignInfoResp = CacheManager.GetData<global::Game.Common.FarmData.PlayerSignInfoResp>();
            if (playerSignInfoResp == null)
            {
                return;
            }
            var player = CacheManager.GetData<global::Game.Common.FarmData.Player>();
            // Gold is compared with SignPay on the cached player before any request, so a
            // shortfall shows a dialog and sends nothing.
            if (player.Gold < playerSignInfoResp.SignPay)
            {
                Bundle bundle = new Bundle();
                bundle.StringValue = "元宝不足请充值！";
                EventManager.Post("Dialog", bundle);
                return;
            }
            // The toast is hidden before the request is sent, so it closes even if the request
            // then fails.
            this._signToastView.Hide();
            var req = new PaySignInReq { IsPay = 1, PaySign = playerSignInfoResp.SignInfo.Num }; //开启补签
            FarmHttp.PostData<PaySignInResp>(FarmUrl.PaySignIn, req, (err, paySignInResp) =>
            {
                if (err != null) { return; }

                if (paySignInResp.ErrorCode == ErrorCode.Success)
                {
                    playerSignInfoResp.SignInfo.IsPay = 1;
                    // Gold and IsPay are adjusted locally on success rather than refetched. The
                    // change.redStone event lets other views redraw the balance.
                    player.Gold -= playerSignInfoResp.SignPay; //红钻减少
                    EventManager.Post("change.redStone"); //改变界面玩家红钻
                    OnPaySignCallback();
                }
                else
                {
                    FarmHttp.ShowError(paySignInResp);
                }
            }, this._view, true);
        }

        private void OnPaySignCallback()
        {
            PlayerSignInfoResp playerSignInfoResp = CacheManager.GetData<PlayerSignInfoResp>();
            // The old PaySign marks where the make-up starts. Setting PaySign to Num means the
            // range from old PaySign up to Num is granted once.
            int lastPaySignCount = playerSignInfoResp.SignInfo.PaySign;//上次补签次数 0
            playerSignInfoResp.SignInfo.PaySign = playerSignInfoResp.SignInfo.Num;//补签到上次签到次数

            //判断今天是否已经签到了
            DateTime now = DateTime.Now;
            DateTime lastd = playerSignInfoResp.SignInfo.LastTime;
            // Only the day of the month is compared here, unlike the full date check in Init and
            // OnSignClick.
            bool isTodaySign = now.Day == lastd.Day;
            //一定要签到后判断，不可放于签到前判断
            bool isYesterdayNeedSignPay;
            if (isTodaySign)
            {
                isYesterdayNeedSignPay = playerSignInfoResp.SignInfo.PaySign == playerSignInfoResp.SignInfo.Num;
            }
            else
            {
                isYesterdayNeedSignPay = playerSignInfoResp.SignInfo.PaySign > playerSignInfoResp.SignInfo.Num;
            }

            List<Item> items = new List<Item>(); //补的钱设置
            // Example: old PaySign 1, Num 3, signed today. PaySign becomes 3, todayDay is 2 and
            // isYesterdayNeedSignPay is true. Paid slots 1 and 2 therefore get state 0, and the
            // items of Quests[8] and Quests[9] are granted.
            int todayDay = isTodaySign ? playerSignInfoResp.SignInfo.Num - 1 : playerSignInfoResp.SignInfo.Num; 
            for (int i = lastPaySignCount; i < playerSignInfoResp.SignInfo.Num; i++)
            {
                int status;
                if (i < todayDay)
                {
                    status = i < playerSignInfoResp.SignInfo.PaySign ? 0 : 1;
                }
                else if (i == todayDay)
                {
                    status = isYesterdayNeedSignPay ? 0 : 1;
                }
                else
                {
                    status = 2;
                }
                // 设置第二行小卡片为补签状态
                this._view.SetSignItem(1, i, status);
                QuestView data2 = playerSignInfoResp.Quests[i + 7];

                // Every reward item of each made-up slot is added, while the cards show only the
                // first one.
                for (int j = 0; j < data2.RewardItems.Count; j++)
                {
                    items.Add(data2.RewardItems[j]);
                }
            }

            Bundle rewardBundle = new Bundle();
            rewardBundle.ObjectValue = items;
            Module.OpenModule("Reward", rewardBundle);
            PlayerInfo.AddItems(items);
        }
    }
}
