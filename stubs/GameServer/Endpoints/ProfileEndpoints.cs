// Stand-in for the game server: the profile, binding, feedback and log-out calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class ProfileEndpoints
    {
        // Seconds between two SMS codes, and how long a code stays valid.
        const int SmsInterval = 60;
        const int SmsValid = 300;
        // Coins a change of an existing binding costs.
        const int ChangeCoin = 5000;

        static readonly Random Rng = new Random();

        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/Player/GetRecharge"] = c => new { Money = c.Me.Player.TotalRecharge };
            r["/Player/SetIntro"] = SetIntro;
            r["/Player/BeginBindMobile"] = BeginBindMobile;
            r["/Player/EndBindMobile"] = EndBindMobile;
            r["/Feedback/Commit"] = FeedbackCommit;
            r["/Player/Logout"] = Logout;
        }

        static object SetIntro(Call c)
        {
            c.Me.Player.Intro = c.Str("Intro") ?? "";
            return new { };
        }

        /// <summary>
        /// Sends a code to the number (here: writes it to the log); one a minute.
        /// </summary>
        static object BeginBindMobile(Call c)
        {
            string mobile = c.Str("Mobile");
            if (mobile == null || mobile.Length != 11 || mobile.All(char.IsDigit) == false)
            {
                return Api.Error(400, "手机号码不正确");
            }
            PlayerState me = c.Me;
            if (me.SmsCode != null && (DateTime.Now - me.SmsTime).TotalSeconds < SmsInterval)
            {
                return Api.Error(502, "busy");
            }
            me.SmsMobile = mobile;
            me.SmsCode = Rng.Next(100000, 1000000).ToString();
            me.SmsTime = DateTime.Now;
            Console.WriteLine("SMS to " + mobile + ": code " + me.SmsCode);
            return new { };
        }

        /// <summary>
        /// Binds phone, Alipay account and name with the code sent to that phone; changing an existing binding costs coins.
        /// </summary>
        static object EndBindMobile(Call c)
        {
            PlayerState me = c.Me;
            Player player = me.Player;
            string mobile = c.Str("Mobile");
            string account = c.Str("AlipayAccount");
            string name = c.Str("PlayerName");
            if (me.SmsCode == null || mobile != me.SmsMobile || c.Str("SmsCode") != me.SmsCode
                || (DateTime.Now - me.SmsTime).TotalSeconds > SmsValid)
            {
                return Api.Error(403, "验证码错误");
            }
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(name))
            {
                return Api.Error(400, "请填写支付宝账号和姓名");
            }
            if (string.IsNullOrEmpty(player.AlipayAccount) == false)
            {
                if (player.Coin < ChangeCoin)
                {
                    return Api.Error(405, "金币不足");
                }
                player.Coin -= ChangeCoin;
            }
            player.Mobile = mobile;
            player.AlipayAccount = account;
            player.PlayerName = name;
            return new { };
        }

        static object FeedbackCommit(Call c)
        {
            string content = c.Str("Content");
            if (string.IsNullOrEmpty(content))
            {
                return Api.Error(400, "内容为空");
            }
            c.State.World.Feedbacks.Add(new Feedback { PlayerID = c.Me.Player.PlayerID, Content = content, Time = DateTime.Now });
            return new { };
        }

        /// <summary>
        /// Ends the caller's session.
        /// </summary>
        static object Logout(Call c)
        {
            string session = c.Http.Request.Headers["X-Session"];
            c.State.Sessions.Remove(session);
            return new { };
        }
    }
}
