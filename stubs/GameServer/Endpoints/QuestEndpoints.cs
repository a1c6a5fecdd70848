// Stand-in for the game server: daily tasks, the new player's treasure quests, invite quests and the 7-day check-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class QuestEndpoints
    {
        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/Quest/TaskDaily"] = TaskDaily;
            r["/Quest/ReciveTaskDaily"] = ReciveTaskDaily;
            r["/Quest/DeliverTaskDaily"] = DeliverTaskDaily;
            r["/Quest/ListTreasureAchieve"] = c => new { List = c.Me.TreasureQuests };
            r["/Quest/CompleteQuest"] = CompleteQuest;
            r["/Treasure/ReceiveTreasure"] = ReceiveTreasure;
            r["/Quest/ListShareAchieve"] = ListShareAchieve;
            r["/Quest/PlayerSignInfo"] = c => new { c.Me.SignInfo, Quests = c.Me.SignQuests, c.Me.SignPay };
            r["/Quest/SignIn"] = SignIn;
            r["/Quest/PaySignIn"] = PaySignIn;
        }

        /// <summary>
        /// Type 0 lists the day's tasks; type 1 pays RefshTaskMoney coins and replaces each new
        /// (not yet accepted) task with one from the pool that isn't listed.
        /// </summary>
        static object TaskDaily(Call c)
        {
            PlayerState me = c.Me;
            if (c.Int("Type") == 1)
            {
                if (me.Player.Coin < me.RefshTaskMoney)
                {
                    return Api.Error(406, "阳光币不足");
                }
                if (me.PlayerQuests.Any(x => x.State == 1) == false)
                {
                    return Api.Error(400, "没有可刷新的任务");
                }
                for (int i = 0; i < me.PlayerQuests.Count; i++)
                {
                    Quest next = c.State.World.DailyQuestPool.FirstOrDefault(x => me.Quests.All(q => q.QuestID != x.QuestID));
                    if (me.PlayerQuests[i].State != 1 || next == null)
                    {
                        continue;
                    }
                    me.Quests[i] = JsonSerializer.Deserialize<Quest>(JsonSerializer.Serialize(next, Json.Options), Json.Options);
                    me.PlayerQuests[i] = new PlayerQuest { QuestID = next.QuestID, PlayerID = me.Player.PlayerID, FinishTime = Json.Now(), State = 1 };
                }
                me.Player.Coin -= me.RefshTaskMoney;
            }
            return new { me.PlayerQuests, me.Quests, me.RefshTaskMoney };
        }

        static object ReciveTaskDaily(Call c)
        {
            PlayerQuest quest = c.Me.PlayerQuests.Find(x => x.QuestID == c.Int("QuestID"));
            if (quest == null || quest.State != 1)
            {
                return Api.Error(400, "任务不可领取");
            }
            quest.State = 0;
            return new { };
        }

        /// <summary>
        /// Hands in an accepted task: a collection task (MainQuestID 10001) takes its items from
        /// the bag; any other needs CurrentValue at TargetValue (raised by Progress). 405 when not
        /// done. The merchant's boat then brings his goods.
        /// </summary>
        static object DeliverTaskDaily(Call c)
        {
            int index = c.Me.PlayerQuests.FindIndex(x => x.QuestID == c.Int("QuestID"));
            if (index < 0 || c.Me.PlayerQuests[index].State != 0)
            {
                return Api.Error(400, "任务未领取");
            }
            PlayerQuest playerQuest = c.Me.PlayerQuests[index];
            Quest quest = c.Me.Quests[index];
            if (quest.MainQuestID == 10001)
            {
                if (quest.ConditionItems.Any(x => (ShopEndpoints.FindItem(c.Me, x.ItemFrom, x.ItemID)?.ItemCount ?? 0) < x.ItemCount))
                {
                    return Api.Error(405, "405,物品不足，无法交付任务");
                }
                quest.ConditionItems.ForEach(x => ShopEndpoints.TakeItem(c.Me, x.ItemFrom, x.ItemID, x.ItemCount));
            }
            else if (playerQuest.CurrentValue < quest.TargetValue)
            {
                return Api.Error(405, "405,任务还未完成");
            }
            playerQuest.State = 3;
            playerQuest.FinishTime = Json.Now();
            return new { c.Me.Businessman };
        }

        /// <summary>
        /// The player did an action count times (cropNo: the crop planted): each accepted (State 0)
        /// daily task whose Action it is, and each unfinished novice quest whose quest.json row names
        /// it (and the crop, where the row names one), moves on up to its TargetValue; a novice quest
        /// that reaches it can be claimed (State 1).
        /// </summary>
        public static void Progress(Call c, string action, int count, int cropNo = 0)
        {
            for (int i = 0; i < c.Me.PlayerQuests.Count; i++)
            {
                PlayerQuest playerQuest = c.Me.PlayerQuests[i];
                Quest quest = c.Me.Quests[i];
                if (playerQuest.State == 0 && quest.Action == action)
                {
                    playerQuest.CurrentValue = Math.Min(quest.TargetValue, playerQuest.CurrentValue + count);
                }
            }
            foreach (PlayerQuest treasure in c.Me.TreasureQuests.Where(x => x.State == 0))
            {
                JsonNode row = ShopEndpoints.Row(c, "quest.json", "QuestID", treasure.QuestID);
                if (row == null || (string)row["Action"] != action || (row["CropNo"] != null && row["CropNo"].GetValue<int>() != cropNo))
                {
                    continue;
                }
                int target = row["TargetValue"].GetValue<int>();
                treasure.CurrentValue = Math.Min(target, treasure.CurrentValue + count);
                if (treasure.CurrentValue >= target)
                {
                    treasure.State = 1;
                }
            }
        }

        /// <summary>
        /// A treasure quest (1000xx: level xx and its planting done) adds its reward to the red-packet sum;
        /// an invite quest (301..305, claimed in order) pays its reward from quest.json.
        /// </summary>
        static object CompleteQuest(Call c)
        {
            int id = c.Int("QuestID");
            JsonNode row = ShopEndpoints.Row(c, "quest.json", "QuestID", id);
            if (row == null)
            {
                return Api.Error(400, "任务不存在");
            }
            List<Item> rewards = row["RewardItems"].Deserialize<List<Item>>(Json.Options);
            PlayerQuest treasure = c.Me.TreasureQuests.Find(x => x.QuestID == id);
            if (treasure != null)
            {
                if (treasure.State != 1 || c.Me.Player.Level < id - 100000 || treasure.CurrentValue < row["TargetValue"].GetValue<int>())
                {
                    return Api.Error(400, "任务未完成");
                }
                treasure.State = 2;
                treasure.FinishTime = Json.Now();
                c.Me.Player.TreasureSum += rewards[0].ItemCount;
                return new { };
            }
            if (id >= 301 && id <= 305)
            {
                if (id != 301 + c.Me.ShareClaimed || c.Me.Invites < row["TargetValue"].GetValue<int>())
                {
                    return Api.Error(400, "邀请人数不足");
                }
                c.Me.ShareClaimed++;
                rewards.ForEach(x => MailEndpoints.Gain(c, x));
                return new { };
            }
            return Api.Error(400, "任务不可领取");
        }

        /// <summary>
        /// Cashes red packets out of TreasureSum; needs a bound phone or Alipay account (414 otherwise).
        /// </summary>
        static object ReceiveTreasure(Call c)
        {
            Player p = c.Me.Player;
            int money = c.Int("Money");
            if (string.IsNullOrEmpty(p.Mobile) && string.IsNullOrEmpty(p.AlipayAccount))
            {
                return Api.Error(414, "请先完成实名认证");
            }
            if (money <= 0 || money > p.TreasureSum)
            {
                return Api.Error(400, "红包金额不足");
            }
            p.TreasureSum -= money;
            return new { };
        }

        /// <summary>
        /// The invite quests not yet claimed, from the next one: State 1 once enough friends joined.
        /// </summary>
        static object ListShareAchieve(Call c)
        {
            List<PlayerQuest> list = new List<PlayerQuest>();
            for (int id = 301 + c.Me.ShareClaimed; id <= 305; id++)
            {
                int target = ShopEndpoints.Row(c, "quest.json", "QuestID", id)["TargetValue"].GetValue<int>();
                list.Add(new PlayerQuest { QuestID = id, PlayerID = c.Me.Player.PlayerID, FinishTime = Json.Now(), State = c.Me.Invites >= target ? 1 : 0, CurrentValue = c.Me.Invites });
            }
            return new { List = list, CurrentValue = c.Me.Invites };
        }

        static bool SignedToday(PlayerSignin sign)
        {
            return sign != null && sign.LastTime.Date == DateTime.Now.Date;
        }

        /// <summary>
        /// Today's check-in: the next day's normal reward (Num counts the days signed).
        /// </summary>
        static object SignIn(Call c)
        {
            PlayerSignin sign = c.Me.SignInfo;
            if (SignedToday(sign))
            {
                return Api.Error(400, "今天已经签到");
            }
            if (sign == null)
            {
                sign = c.Me.SignInfo = new PlayerSignin { PlayerID = c.Me.Player.PlayerID, CreateTime = Json.Now(), PaySignTime = Json.Now().AddYears(-1) };
            }
            if (sign.Num >= 7)
            {
                return Api.Error(400, "签到已满");
            }
            c.Me.SignQuests[sign.Num].RewardItems.ForEach(x => MailEndpoints.Gain(c, x));
            sign.Num++;
            sign.LastTime = Json.Now();
            return new { };
        }

        /// <summary>
        /// The paid row: IsPay 1 unlocks it for SignPay red stones; then (both kinds) the paid
        /// rewards of the days signed since the last catch-up are paid and PaySign = Num.
        /// </summary>
        static object PaySignIn(Call c)
        {
            PlayerSignin sign = c.Me.SignInfo;
            if (SignedToday(sign) == false)
            {
                return Api.Error(400, "请先完成普通签到");
            }
            if (c.Int("IsPay") == 1)
            {
                if (sign.IsPay == 1)
                {
                    return Api.Error(400, "进阶签到已开启");
                }
                if (c.Me.Player.Gold < c.Me.SignPay)
                {
                    return Api.Error(406, "元宝不足");
                }
                c.Me.Player.Gold -= c.Me.SignPay;
                sign.IsPay = 1;
            }
            else if (sign.IsPay == 0)
            {
                return Api.Error(400, "进阶签到未开启");
            }
            for (int i = sign.PaySign; i < sign.Num; i++)
            {
                c.Me.SignQuests[i + 7].RewardItems.ForEach(x => MailEndpoints.Gain(c, x));
            }
            sign.PaySign = sign.Num;
            sign.PaySignTime = Json.Now();
            return new { };
        }
    }
}
