// Stand-in for the game server: the mailbox (read, claim attachments, delete).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class MailEndpoints
    {
        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/Mail/GetNewMails"] = c => new { Count = c.Me.Mails.Count(IsNew) };
            r["/Mail/GetMyMails"] = c => new { Mails = c.Me.Mails.Where(x => x.MailID > c.Int("MinMailID") && x.MailState != 4).ToList() };
            r["/Mail/ReadMail"] = ReadMail;
            r["/Mail/GainMailItems"] = GainMailItems;
            r["/Mail/DeleteMail"] = DeleteMail;
        }

        /// <summary>
        /// Unread, or read with items still to take (as the Hall's mail dot counts).
        /// </summary>
        static bool IsNew(PlayerMail mail)
        {
            return mail.MailState == 0 || (mail.MailState == 1 && mail.MailItems.Count > 0);
        }

        static PlayerMail Find(Call c)
        {
            int id = c.Int("MailID");
            return c.Me.Mails.Find(x => x.MailID == id && x.MailState != 4);
        }

        static object ReadMail(Call c)
        {
            PlayerMail mail = Find(c);
            if (mail == null)
            {
                return Api.Error(400, "邮件不存在");
            }
            if (mail.MailState == 0)
            {
                mail.MailState = 1;
            }
            return new { mail.MailID };
        }

        static object GainMailItems(Call c)
        {
            PlayerMail mail = Find(c);
            if (mail == null)
            {
                return Api.Error(400, "邮件不存在");
            }
            if (mail.MailState == 2 || mail.MailState == 3 || mail.MailItems.Count == 0)
            {
                return Api.Error(401, "附件已领取");
            }
            mail.MailItems.ForEach(x => Gain(c, x));
            mail.MailState = 2;
            return new { mail.MailID, c.Me.Player };
        }

        static object DeleteMail(Call c)
        {
            PlayerMail mail = Find(c);
            if (mail == null)
            {
                return Api.Error(400, "邮件不存在");
            }
            // A mail with attachments still to take is kept.
            if ((mail.MailState == 0 || mail.MailState == 1) && mail.MailItems.Count > 0)
            {
                return Api.Error(401, "请先领取附件");
            }
            mail.MailState = 4;
            return new { mail.MailID };
        }

        /// <summary>
        /// A reward to the player: currency (ItemFrom 4) 1 coins, 2 red stones, 4 exp (levels up by
        /// level.json, Exp counting within the level), 5 VIP exp (VIP level by vip_level.json, as the recharge card climbs); else the bag.
        /// </summary>
        public static void Gain(Call c, Item item)
        {
            Player p = c.Me.Player;
            if (item.ItemFrom != 4)
            {
                ShopEndpoints.AddItem(c.Me, item.ItemFrom, item.ItemID, item.ItemCount);
            }
            else if (item.ItemID == 1)
            {
                p.Coin += item.ItemCount;
            }
            else if (item.ItemID == 2)
            {
                p.Gold += item.ItemCount;
            }
            else if (item.ItemID == 4)
            {
                p.Exp += item.ItemCount;
                JsonNode row = ShopEndpoints.Row(c, "level.json", "Level", p.Level);
                while (row != null && p.Exp >= row["Exp"].GetValue<int>() && ShopEndpoints.Row(c, "level.json", "Level", p.Level + 1) != null)
                {
                    p.Exp -= row["Exp"].GetValue<int>();
                    p.Level++;
                    row = ShopEndpoints.Row(c, "level.json", "Level", p.Level);
                }
            }
            else if (item.ItemID == 5)
            {
                p.VIPExp += item.ItemCount;
                // A tier's row holds the exp that leads past it to the next tier.
                while (ShopEndpoints.Row(c, "vip_level.json", "VIPLevel", p.VipLevel) is JsonNode row && p.VIPExp >= row["VIPExp"].GetValue<int>()
                    && ShopEndpoints.Row(c, "vip_level.json", "VIPLevel", p.VipLevel + 1) != null)
                {
                    p.VipLevel++;
                }
            }
        }
    }
}
