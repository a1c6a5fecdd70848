/*
 * Drives a scripted game session through the Hall's mail, check-in, daily task, treasure and
 * invite screens, and checks both the printed scene text and the stored player record. Each test
 * builds a GameSession, either plain or through Seeded with an edit to the seed JSON. It passes
 * Play a list of "wait", "click" and "show" commands, then slices the transcript at the echoed ">
 * command" markers so each assertion sees only the dump it means. Afterwards it locks
 * session.State and reads the player with Players.Values.Single(), which also fails unless exactly
 * one player exists. Expected amounts are written as a seed value plus or minus a change, read by
 * Seed and SeedItem from files/seed.json, so they follow edits to that file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Mail, the 7-day check-in, daily tasks, the new player's treasure tasks and invites, played from the Hall.
    /// </summary>
    public class JobsMailTests
    {
        /// <summary>
        /// Constants that start with "click " are passed to Play as whole commands. Mails, Novice
        /// and Rewards are path prefixes that need a child name or index appended: "click " + Mails
        /// + "3" clicks the entry with index 3.
        /// </summary>
        const string Email = "click HallView/Map/Content/BtnEmail";
        /// <summary>
        /// Entries under this prefix are numbered from 0 in list order. After a delete the entries
        /// below close up, so an index names a slot, not a particular mail.
        /// </summary>
        const string Mails = "EmailView/Content/ScrollView/Viewport/Content/";
        const string CloseReward = "click RewardView/Content/BtnClose";
        const string Sign = "click HallView/Map/Content/BtnSign";
        const string Mission = "click HallView/Map/Content/Boat/BtnMission";
        const string PlayerMission = "click HallView/BtnPlayerMission";
        const string Novice = "PlayerMissionView/Content/";
        const string Rewards = "ShareView/Content/Reward/";

        [Fact]
        public void ReadsAMailWithoutAttachments()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", Email, "wait 2", "click " + Mails + "3", "wait 1", "show EmailView");

                // SpriteOpened appears under the clicked entry, and the detail pane offers the
                // delete button for it.
                Assert.Contains(Mails + "3/Content/SpriteOpened", output);
                Assert.Contains("EmailView/Content/NodeDetail/LabelTitle text=\"停机维护通知\"", output);
                Assert.Contains("EmailView/Content/NodeDetail/BtnDel [button]", output);
                lock (session.State)
                {
                    var mails = session.State.Players.Values.Single().Mails;
                    // After entry 3 is opened, MailID 4 is expected at state 1 (read), while
                    // MailID 1, never opened, stays at 0.
                    Assert.Equal(1, mails.Single(x => x.MailID == 4).MailState);
                    Assert.Equal(0, mails.Single(x => x.MailID == 1).MailState);
                }
            }
        }

        [Fact]
        public void ClaimsExpVipAndRedStonesFromAMail()
        {
            using (var session = new GameSession())
            {
                // Entry 4 carries experience, VIP and red-stone rewards. Claiming it is expected
                // to lift the level to 4 with Exp 20, raise VIP to 1 and set that mail's MailState
                // to 2 (claimed).
                string output = session.Play("wait 5", Email, "wait 2", "click " + Mails + "4", "wait 1",
                    "click EmailView/Content/NodeDetail/BtnReceive", "wait 1", "show");

                Assert.Contains("RewardView/Content/Content/Item(Clone)[1]/Content/LabelCount text=\"20\"", output);
                Assert.Contains("LevelUpView/Content/LabelLevel text=\"4\"", output);
                Assert.Contains("ToastView/Content/Label text=\"恭喜您，您的VIP等级提升为1级\"", output);
                // The red-stone label shows Player.Gold. With a seed Gold of 100 it must read
                // "120" after the claim.
                Assert.Contains("HallInfoView/Content/UserInfo/RedStone/TextValue text=\"" + (Seed("Gold") + 20) + "\"", output);
                Assert.Contains("EmailView/Content/NodeDetail/BtnDel [button]", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(2, me.Mails.Single(x => x.MailID == 5).MailState);
                    Assert.Equal(4, me.Player.Level);
                    Assert.Equal(20, me.Player.Exp);
                    Assert.Equal(1, me.Player.VipLevel);
                    Assert.Equal(Seed("Gold") + 20, me.Player.Gold);
                }
            }
        }

        [Fact]
        public void ClaimsAllMailsOneAfterAnotherAndTheMailDotGoes()
        {
            using (var session = new GameSession())
            {
                // The map is dumped before the mail view opens, so the mail dot can be looked for
                // ahead of the first Email click. BtnOneKeyReceive shows the rewards one after
                // another, hence the three CloseReward commands.
                string output = session.Play("wait 5", "show HallView/Map/Content", Email, "wait 2", "click " + Mails + "3", "wait 1",
                    "click EmailView/Content/BtnOneKeyReceive", "wait 1", CloseReward, "wait 1", "show RewardView", CloseReward, "wait 1",
                    CloseReward, "wait 1", "click EmailView/Content/BtnClose", "wait 2", "show HallView/Map/Content", "show HallInfoView");

                Assert.Contains("RewardView/Content/Content/Item/Content/LabelCount text=\"1\"", output);
                // LastIndexOf picks the final Hall dump, taken after the mail view is closed; the
                // dot's absence and the coin total are checked only there.
                string hall = output.Substring(output.LastIndexOf("> show HallView"));
                // IndexOf(Email) finds the first echoed click on the mail button, so this slice
                // covers only the Hall as loaded.
                Assert.Contains("HallView/Map/Content/MessageEmail", output.Substring(0, output.IndexOf(Email)));
                Assert.DoesNotContain("HallView/Map/Content/MessageEmail", hall);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"" + (Seed("Coin") + 500) + "\"", hall);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    // One value per record in Mails order: three end claimed (2) and two stay at
                    // 1. Across the claimed mails, coins rise by 500 and two items rise by 5 and
                    // 1.
                    Assert.Equal(new[] { 2, 2, 1, 1, 2 }, me.Mails.Select(x => x.MailState));
                    Assert.Equal(Seed("Coin") + 500, me.Player.Coin);
                    // SeedItem yields 0 when the seed lacks the item, so the expected count is
                    // then just the amount received.
                    Assert.Equal(SeedItem(2, 1) + 5, me.Items.Single(x => x.ItemFrom == 2 && x.ItemID == 1).ItemCount);
                    Assert.Equal(SeedItem(8, 1) + 1, me.Items.Single(x => x.ItemFrom == 8 && x.ItemID == 1).ItemCount);
                }
            }
        }

        [Fact]
        public void DeletesTheSelectedMail()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", Email, "wait 2", "click " + Mails + "2", "wait 1",
                    "click EmailView/Content/NodeDetail/BtnDel", "wait 1", "show EmailView/Content");

                // Only the last dump counts, because earlier dumps still hold the deleted mail's
                // title.
                string after = output.Substring(output.LastIndexOf("> show"));
                Assert.DoesNotContain("客服消息", after);
                // The mails below the deleted one each move up a slot. Slot 2 now shows the title
                // that ReadsAMailWithoutAttachments finds in slot 3, and slot 4 no longer exists.
                Assert.Contains(Mails + "2/Content/LabelTitle text=\"停机维护通知\"", after);
                Assert.Contains(Mails + "3/Content/LabelTitle text=\"成长礼包\"", after);
                Assert.DoesNotContain(Mails + "4", after);
                lock (session.State)
                {
                    // A deleted mail keeps its record with MailState 4 instead of leaving Mails;
                    // the third record is the one taken from the list.
                    Assert.Equal(new[] { 0, 1, 4, 0, 0 }, session.State.Players.Values.Single().Mails.Select(x => x.MailState));
                }
            }
        }

        [Fact]
        public void DeletesAllReadMailButKeepsMailWithAttachments()
        {
            using (var session = new GameSession())
            {
                // BtnReceive is clicked without choosing an entry, so the detail pane already
                // holds a mail when the view opens. The expected states show that mail, the first
                // record, claimed and then deleted.
                string output = session.Play("wait 5", Email, "wait 2", "click EmailView/Content/NodeDetail/BtnReceive", "wait 1", CloseReward, "wait 1",
                    "click EmailView/Content/BtnOneKeyDel", "wait 1", "show EmailView/Content");

                string after = output.Substring(output.LastIndexOf("> show"));
                // Three entries survive the one-key delete, and slot 3 is gone.
                Assert.Contains(Mails + "0/Content/LabelTitle text=\"排行榜奖励\"", after);
                Assert.Contains(Mails + "1/Content/LabelTitle text=\"停机维护通知\"", after);
                Assert.Contains(Mails + "2/Content/LabelTitle text=\"成长礼包\"", after);
                Assert.DoesNotContain(Mails + "3", after);
                lock (session.State)
                {
                    // The first and third records end at 4, the second keeps its read state 1, and
                    // the last two stay at 0.
                    Assert.Equal(new[] { 4, 1, 4, 0, 0 }, session.State.Players.Values.Single().Mails.Select(x => x.MailState));
                }
            }
        }

        [Fact]
        public void ChecksInForTheThirdDay()
        {
            using (var session = new GameSession())
            {
                // LabelDay is dumped before any click. Normal/Item2 is the third day's button
                // (items count from 0), matching the day label and SignInfo.Num of 3.
                string output = session.Play("wait 5", Sign, "wait 2", "show SignView/Content/LabelDay",
                    "click SignView/Content/Normal/Item2", "wait 1", "show RewardView", "show SignView/Content/Normal/Item2");

                Assert.Contains("SignView/Content/LabelDay text=\"今日签到第3天\"", output);
                Assert.Contains("RewardView/Content/Content/Item/Content/LabelCount text=\"200\"", output);
                Assert.Contains("RewardView/Content/Content/Item(Clone)/Content/LabelCount text=\"3\"", output);
                // After the check-in the button is disabled and carries the NodeSign mark, so the
                // same day can't be clicked again.
                Assert.Contains("SignView/Content/Normal/Item2 [button](disabled)", output);
                Assert.Contains("SignView/Content/Normal/Item2/NodeSign", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(3, me.SignInfo.Num);
                    // Only the date part of LastTime is compared, against the machine's current
                    // local date.
                    Assert.Equal(DateTime.Today, me.SignInfo.LastTime.Date);
                    Assert.Equal(Seed("Coin") + 200, me.Player.Coin);
                    Assert.Equal(SeedItem(2, 2) + 3, me.Items.Single(x => x.ItemFrom == 2 && x.ItemID == 2).ItemCount);
                }
            }
        }

        [Fact]
        public void MakesUpThePaidCheckInsOfTheDaysSigned()
        {
            // With IsPay set to 1 in the seed, the paid row is already open, so no SignToastView
            // asking for red stones appears.
            using (var session = Seeded(seed => seed["SignInfo"]["IsPay"] = 1))
            {
                // Today's normal check-in comes first. The click on High/Item0 then grants every
                // paid day up to today at once, which is why PaySign reaches 3 and High/Item2
                // shows NodeSign.
                string output = session.Play("wait 5", Sign, "wait 2", "click SignView/Content/Normal/Item2", "wait 1", CloseReward, "wait 1",
                    "click SignView/Content/High/Item0", "wait 1", "show RewardView", "show SignView/Content/High", "show HallInfoView/Content/UserInfo/RedStone");

                Assert.DoesNotContain("SignToastView/Content", output);
                Assert.Contains("RewardView/Content/Content/Item(Clone)/Content/LabelCount text=\"5\"", output);
                Assert.Contains("RewardView/Content/Content/Item(Clone)[2]/Content/LabelCount text=\"300\"", output);
                Assert.Contains("SignView/Content/High/Item0 [button](disabled)", output);
                Assert.Contains("SignView/Content/High/Item2/NodeSign", output);
                Assert.Contains("HallInfoView/Content/UserInfo/RedStone/TextValue text=\"" + Seed("Gold") + "\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(3, me.SignInfo.PaySign);
                    Assert.Equal(Seed("Gold") + 5, me.Player.Gold);
                    // Coins add up the normal third day (200) and the paid rows' 500 and 300; the
                    // paid rows also give 5 red stones.
                    Assert.Equal(Seed("Coin") + 200 + 500 + 300, me.Player.Coin);
                }
            }
        }

        [Fact]
        public void UnlocksThePaidRowForRedStonesAndGetsItsRewardsSoFar()
        {
            using (var session = new GameSession())
            {
                // Clicking High/Item2 on an unpaid row opens SignToastView with the unlock price.
                // BtnOk pays it and grants the paid days so far.
                string output = session.Play("wait 5", Sign, "wait 2", "click SignView/Content/Normal/Item2", "wait 1", CloseReward, "wait 1",
                    "click SignView/Content/High/Item2", "wait 1", "show SignToastView", "click SignToastView/Content/BtnOk", "wait 1",
                    "show RewardView", "show SignView/Content/High", "show HallInfoView/Content/UserInfo/RedStone");

                Assert.Contains("SignToastView/Content/LabelContent text=\"4  进阶签到开启需要30红宝石！\"", output);
                Assert.Contains("RewardView/Content/Content/Item/Content/LabelCount text=\"500\"", output);
                Assert.Contains("RewardView/Content/Content/Item(Clone)[2]/Content/LabelCount text=\"300\"", output);
                Assert.Contains("SignView/Content/High/Item2/NodeSign", output);
                // Day 4 of the paid row stays unmarked: only days up to today's check-in are
                // granted.
                Assert.DoesNotContain("SignView/Content/High/Item3/NodeSign", output);
                Assert.Contains("HallInfoView/Content/UserInfo/RedStone/TextValue text=\"" + (Seed("Gold") - 30) + "\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(1, me.SignInfo.IsPay);
                    Assert.Equal(3, me.SignInfo.PaySign);
                    // Gold is the seed minus the 30 paid to unlock plus the 5 from the paid rows,
                    // so a seed of 100 ends at 75.
                    Assert.Equal(Seed("Gold") - 30 + 5, me.Player.Gold);
                    Assert.Equal(Seed("Coin") + 200 + 500 + 300, me.Player.Coin);
                    Assert.Equal(SeedItem(8, 2) + 1, me.Items.Single(x => x.ItemFrom == 8 && x.ItemID == 2).ItemCount);
                }
            }
        }

        [Fact]
        public void RefreshesTheNewDailyTasksForCoins()
        {
            // A refresh costs 10 coins here, and only the first task slot is swapped.
            using (var session = Seeded(NoTaskToClaim))
            {
                string output = session.Play("wait 5", Mission, "wait 2", "click MissionView/Content/BtnRefresh", "wait 1",
                    "show MissionView/Content", "show HallInfoView/Content/UserInfo/Coin");

                string after = output.Substring(output.LastIndexOf("> show MissionView"));
                Assert.Contains("MissionView/Content/Item0/Content/NodeMission/Item0/LabelDescription text=\"喂养一次动物\"", after);
                Assert.Contains("MissionView/Content/Item0/Content/BtnReceive [button]", after);
                Assert.Contains("MissionView/Content/Item1/Content/NodeMission/Item0/LabelDescription text=\"收获一次农田\"", after);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"" + (Seed("Coin") - 10) + "\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    // Only the first slot changes, from 1001 to 1004, and the other two keep their
                    // IDs. PlayerQuests and Quests must change in step.
                    Assert.Equal(new[] { 1004, 1002, 1003 }, me.PlayerQuests.Select(x => x.QuestID));
                    Assert.Equal(new[] { 1004, 1002, 1003 }, me.Quests.Select(x => x.QuestID));
                    Assert.Equal(Seed("Coin") - 10, me.Player.Coin);
                }
            }
        }

        [Fact]
        public void AcceptsADailyTask()
        {
            using (var session = Seeded(NoTaskToClaim))
            {
                // Accepting Item0 replaces BtnReceive with BtnDone and shows Statu0. That slot's
                // State becomes 0, while the third slot stays 2 (rewarded).
                string output = session.Play("wait 5", Mission, "wait 2", "click MissionView/Content/Item0/Content/BtnReceive", "wait 1",
                    "show MissionView/Content/Item0");

                Assert.Contains("MissionView/Content/Item0/Content/BtnDone [button]", output);
                Assert.Contains("MissionView/Content/Item0/Content/Statu0", output);
                Assert.DoesNotContain("MissionView/Content/Item0/Content/BtnReceive", output.Substring(output.LastIndexOf("> show")));
                lock (session.State)
                {
                    Assert.Equal(new[] { 0, 0, 2 }, session.State.Players.Values.Single().PlayerQuests.Select(x => x.State));
                }
            }
        }

        [Fact]
        public void HandsInACollectionTaskAndTheBoatSetsOut()
        {
            // The harvest task (1002) is new, to be accepted later.
            using (var session = Seeded(seed => { NoTaskToClaim(seed); seed["PlayerQuests"][1]["State"] = 1; }))
            {
                // The boat is dumped before and after the hand-in; while the boat is away,
                // BtnShopMan is replaced by Goods.
                string output = session.Play("wait 5", "show HallView/Map/Content/Boat", Mission, "wait 2",
                    "click MissionView/Content/Item0/Content/BtnReceive", "wait 1", "click MissionView/Content/Item0/Content/BtnDone", "wait 2",
                    "show MissionView", "show HallView/Map/Content/Boat", Mission, "wait 2", "show MissionView");

                // The slice runs up to the first echoed Mission click, so it holds the Hall as
                // loaded.
                string before = output.Substring(0, output.IndexOf("> " + Mission));
                string after = output.Substring(output.LastIndexOf("> show HallView"));
                Assert.Contains("HallView/Map/Content/Boat/BtnShopMan [button]", before);
                // Handing in closes MissionView, so the later "show MissionView" prints this error
                // instead of a dump. The test expects that error.
                Assert.Contains("error: FrameworkEngine/UIRoot/MissionView is not active", after);
                Assert.Contains("HallView/Map/Content/Boat/Goods", after);
                Assert.DoesNotContain("HallView/Map/Content/Boat/BtnShopMan", after);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(3, me.PlayerQuests[0].State);
                    // The collection task takes 2 each of the two items with ItemFrom 1.
                    Assert.Equal(SeedItem(1, 1) - 2, me.Items.Single(x => x.ItemFrom == 1 && x.ItemID == 1).ItemCount);
                    Assert.Equal(SeedItem(1, 2) - 2, me.Items.Single(x => x.ItemFrom == 1 && x.ItemID == 2).ItemCount);
                }

                // Back in the game (the boat home): the first click claims the collection task's reward as ClaimAFinishedDailyTaskFromTheHall does;
                // then the harvest task is accepted, the ripe first plot (the last sibling) harvested and the task handed in.
                string harvest = session.Play("wait 5", Mission, "wait 2", CloseReward, "wait 1", Mission, "wait 2",
                    "click MissionView/Content/Item1/Content/BtnReceive", "wait 1", "click MissionView/Content/BtnClose", "wait 1",
                    "click HallView/Map/Content/BtnFarm", "wait 2", "click FarmView/Content/Map/Content/FarmlandRoot/Ground(Clone)[8]/Button", "wait 1",
                    "show FarmView/Content/GainLog", CloseReward, "click FarmView/Content/BtnClose", "wait 2", Mission, "wait 2", "click MissionView/Content/Item1/Content/BtnDone",
                    "wait 2", "show MissionView", "show HallView/Map/Content/Boat").Substring(output.Length);

                // The gain log names the harvested crop, showing that the click on plot [8] reaped
                // it.
                Assert.Contains("FarmView/Content/GainLog/Content/NodeLog(Clone)/LabelCrop text=\"小麦\"", harvest);
                after = harvest.Substring(harvest.LastIndexOf("> show MissionView"));
                Assert.Contains("error: FrameworkEngine/UIRoot/MissionView is not active", after);
                Assert.Contains("HallView/Map/Content/Boat/Goods", after);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    // The collection task is now rewarded (2), and the harvest task is handed in
                    // (3) with CurrentValue 1 from the single harvest. The third task is
                    // untouched.
                    Assert.Equal(new[] { 2, 3, 2 }, me.PlayerQuests.Select(x => x.State));
                    Assert.Equal(1, me.PlayerQuests[1].CurrentValue);
                }

                // Back again: the first click claims the harvest task's reward.
                string claim = session.Play("wait 5", Mission, "wait 2", "show RewardView", "show HallInfoView/Content/UserInfo/Coin")
                    .Substring(output.Length + harvest.Length);

                Assert.Contains("RewardView/Content/Content/Item/Content/LabelCount text=\"100\"", claim);
                // Over the whole test, coins end 300 above the seed; this claim's reward row shows
                // 100 of them.
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"" + (Seed("Coin") + 300) + "\"", claim);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(new[] { 2, 2, 2 }, me.PlayerQuests.Select(x => x.State));
                    Assert.Equal(Seed("Coin") + 300, me.Player.Coin);
                }
            }
        }

        [Fact]
        public void ClaimsTheFirstDaysNoviceQuestAndFillsTheFirstRedPacket()
        {
            using (var session = new GameSession())
            {
                // Item0 is the first day's novice quest. Clicking its Packing claims the quest,
                // marks it Packed and moves the red-packet bar to 0.2.
                string output = session.Play("wait 5", PlayerMission, "wait 2", "click " + Novice + "Mission/Item0/BgRedPack/Packing", "wait 1",
                    "show PlayerMissionView/Content");

                string after = output.Substring(output.LastIndexOf("> show"));
                Assert.Contains(Novice + "Mission/Item0/LabelDetil text=\"小麦种植1次\"", after);
                Assert.Contains(Novice + "Mission/Item0/BgRedPack/Packed", after);
                Assert.Contains(Novice + "RedPackProcess value=0.2", after);
                // RedPack0 becomes clickable, while RedPack1 still shows its Mask.
                Assert.Contains(Novice + "RedPackProcess/RedPackGroup/RedPack0/Packing [button]", after);
                Assert.Contains(Novice + "RedPackProcess/RedPackGroup/RedPack1/Mask", after);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    // The claimed first quest is 2, the next two are 1 and the last two are 0.
                    // TreasureSum becomes 10.
                    Assert.Equal(new[] { 2, 1, 1, 0, 0 }, me.TreasureQuests.Select(x => x.State));
                    Assert.Equal(10, me.Player.TreasureSum);
                }
            }
        }

        [Fact]
        public void CashesTheFilledRedPacketsWithAPhoneBoundAndTheMissionDotGoes()
        {
            // A level 1 player: only the first day's quest counts for the Hall's dot.
            using (var session = Seeded(seed => { seed["Player"]["Mobile"] = "13800138000"; seed["Player"]["Level"] = 1; }))
            {
                // The Hall button is dumped before the view opens, so its Message dot can be
                // checked, and dumped again after the view is closed.
                string output = session.Play("wait 5", "show HallView/BtnPlayerMission", PlayerMission, "wait 2",
                    "click " + Novice + "Mission/Item0/BgRedPack/Packing", "wait 1",
                    "click " + Novice + "RedPackProcess/RedPackGroup/RedPack0/Packing", "wait 1",
                    "show ToastView", "show PlayerMissionView/Content/RedPackProcess", "click " + Novice + "BtnClose", "wait 1",
                    "show HallView/BtnPlayerMission");

                string after = output.Substring(output.LastIndexOf("> show ToastView"));
                Assert.Contains("HallView/BtnPlayerMission/Message", output.Substring(0, output.IndexOf("> " + PlayerMission)));
                Assert.Contains("ToastView/Content/Label text=\"领取成功\"", after);
                // Cashing flips RedPack0 from Packing to Packed.
                Assert.Contains(Novice + "RedPackProcess/RedPackGroup/RedPack0/Packed", after);
                Assert.DoesNotContain(Novice + "RedPackProcess/RedPackGroup/RedPack0/Packing", after);
                Assert.Contains("HallView/BtnPlayerMission [button]", after);
                Assert.DoesNotContain("HallView/BtnPlayerMission/Message", after);
                lock (session.State)
                {
                    // Cashing the packet spends the whole TreasureSum of 10, leaving 0.
                    Assert.Equal(0, session.State.Players.Values.Single().Player.TreasureSum);
                }
            }
        }

        [Fact]
        public void InvitesFriendsThroughTheShareLink()
        {
            using (var session = new GameSession())
            {
                // The invite count is read from the Invite node before BtnInvite is pressed. The
                // share line that follows must carry this player's own PlayerID.
                string output = session.Play("wait 5", "click HallInfoView/Content/UserInfo/Head/IconMask/ImgIcon", "wait 2",
                    "click UserView/Content/BtnShare", "wait 2", "show ShareView/Content/Invite", "click ShareView/Content/BtnInvite", "wait 1");

                // The PlayerID is known only once the session holds its player, so it is read
                // after Play, under the same lock as the other state reads.
                int id;
                lock (session.State)
                {
                    id = session.State.Players.Values.Single().Player.PlayerID;
                }
                // The label includes color tags, so the whole string, markup and all, must match.
                Assert.Contains("ShareView/Content/Invite/LabelInvite text=\"<color=#FFFAE9>成功邀请：</color><color=#F9E300>3人</color>\"", output);
                Assert.Contains("WeChat would share \"【新阳光农场】\" https://login.farm-invite.example:1443/wxgz/share?referee=" + id + " (", output);
            }
        }

        [Fact]
        public void ClaimsTheReachedInviteRewardsInTurnButNotALockedOne()
        {
            using (var session = new GameSession())
            {
                // Rewards are clicked in the order 1, 2, 4. Reward3 is left alone, and Reward4 is
                // beyond the invite count, so its click must give nothing.
                string output = session.Play("wait 5", "click HallInfoView/Content/UserInfo/Head/IconMask/ImgIcon", "wait 2",
                    "click UserView/Content/BtnShare", "wait 2", "click " + Rewards + "Reward1", "wait 1", "show ToastView",
                    "click " + Rewards + "Reward2", "wait 1", "click " + Rewards + "Reward4", "wait 1", "show " + Rewards);

                string after = output.Substring(output.LastIndexOf("> show " + Rewards));
                Assert.Contains("ToastView/Content/Label text=\"领取成功，奖励已发至仓库！\"", output);
                Assert.Contains(Rewards + "Reward1/LabelPersonCount text=\"已领取\"", after);
                Assert.Contains(Rewards + "Reward2/LabelPersonCount text=\"已领取\"", after);
                Assert.Contains(Rewards + "Reward3/LabelPersonCount text=\"可领取\"", after);
                // A locked reward shows its required head count instead of a status.
                Assert.Contains(Rewards + "Reward4/LabelPersonCount text=\"4人\"", after);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    // ShareClaimed counts the rewards taken, 2 here, and coins rise by their 100
                    // and 200.
                    Assert.Equal(2, me.ShareClaimed);
                    Assert.Equal(Seed("Coin") + 100 + 200, me.Player.Coin);
                }
            }
        }

        [Fact]
        public void TheSystemTabListsSystemMailAlsoAfterDeletingReadMail()
        {
            using (var session = new GameSession())
            {
                // Toggle1 switches to the system tab, whose list is dumped before and after the
                // one-key delete.
                string output = session.Play("wait 5", Email, "wait 2", "click EmailView/Content/ToggleGroup/Toggle1", "wait 1", "show " + Mails,
                    "click EmailView/Content/BtnOneKeyDel", "wait 1", "show " + Mails);

                // Splitting on the echoed show command leaves the text before the first dump as
                // segment 0, which is skipped. Each remaining segment, one per dump, is checked
                // for the same two entries.
                foreach (string list in output.Split("> show " + Mails).Skip(1))
                {
                    Assert.Contains(Mails + "0/Content/LabelTitle text=\"欢迎来到农场\"", list);
                    Assert.Contains(Mails + "1/Content/LabelTitle text=\"停机维护通知\"", list);
                    Assert.DoesNotContain(Mails + "2", list);
                }
                lock (session.State)
                {
                    // The one-key delete still removes MailID 3, which isn't in the system list,
                    // so that list looks unchanged.
                    Assert.Equal(4, session.State.Players.Values.Single().Mails.Single(x => x.MailID == 3).MailState);
                }
            }
        }

        [Fact]
        public void ThePaidRowNeedsTodaysCheckInFirstAndEnoughRedStones()
        {
            // The seed holds only 10 red stones, fewer than the 30 the paid row costs.
            using (var session = Seeded(seed => seed["Player"]["Gold"] = 10))
            {
                // The first High click, before today's normal check-in, is refused by a dialog.
                // After the check-in, the unlock is tried again and refused for lack of red
                // stones.
                string output = session.Play("wait 5", Sign, "wait 2", "click SignView/Content/High/Item0", "wait 1", "show DialogView",
                    "click DialogView/Content/BtnGroup/BtnOk", "wait 1", "click SignView/Content/Normal/Item2", "wait 1", CloseReward, "wait 1",
                    "click SignView/Content/High/Item2", "wait 1", "click SignToastView/Content/BtnOk", "wait 1", "show DialogView");

                Assert.Contains("DialogView/Content/LabelContent text=\"请先完成普通签到！\"", output);
                // The second refusal is looked for only in the last dialog dump, since the first
                // dump holds the other message.
                Assert.Contains("DialogView/Content/LabelContent text=\"元宝不足请充值！\"", output.Substring(output.LastIndexOf("> show DialogView")));
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(0, me.SignInfo.IsPay);
                    Assert.Equal(0, me.SignInfo.PaySign);
                    // Neither refusal changes IsPay, PaySign or Gold.
                    Assert.Equal(10, me.Player.Gold);
                }
            }
        }

        [Fact]
        public void ARefreshNeedsItsCoins()
        {
            // Five coins, half of the 10 a refresh needs.
            using (var session = Seeded(seed => { NoTaskToClaim(seed); seed["Player"]["Coin"] = 5; }))
            {
                string output = session.Play("wait 5", Mission, "wait 2", "click MissionView/Content/BtnRefresh", "wait 1", "show ToastView");

                Assert.Contains("ToastView/Content/Label text=\"刷新失败,需要10阳光币！\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(5, me.Player.Coin);
                    // The seed's task IDs, 1001 to 1003, stay as they were.
                    Assert.Equal(new[] { 1001, 1002, 1003 }, me.PlayerQuests.Select(x => x.QuestID));
                }
            }
        }

        [Fact]
        public void NoRefreshWhileEveryTaskIsTakenAndAnUnfinishedTaskIsRefused()
        {
            using (var session = Seeded(NoTaskToClaim))
            {
                // Once Item0 is accepted, no slot is left to refresh, so the refresh is refused
                // with a toast. Then Item1's BtnDone is pressed before its task is finished.
                string output = session.Play("wait 5", Mission, "wait 2", "click MissionView/Content/Item0/Content/BtnReceive", "wait 1",
                    "click MissionView/Content/BtnRefresh", "wait 1", "show ToastView",
                    "click MissionView/Content/Item1/Content/BtnDone", "wait 1", "show DialogView", "show MissionView/Content/Item1/Content");

                Assert.Contains("ToastView/Content/Label text=\"任务已接满，请先完成任务！\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"任务还未完成\"", output);
                // The refused hand-in leaves BtnDone in place.
                Assert.Contains("MissionView/Content/Item1/Content/BtnDone [button]", output.Substring(output.LastIndexOf("> show MissionView")));
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(new[] { 0, 0, 2 }, me.PlayerQuests.Select(x => x.State));
                    Assert.Equal(new[] { 1001, 1002, 1003 }, me.PlayerQuests.Select(x => x.QuestID));
                    // Coins stay at the seed value, because the refused refresh charged nothing.
                    Assert.Equal(Seed("Coin"), me.Player.Coin);
                }
            }
        }

        [Fact]
        public void ARedPacketNeedsARealNameFirst()
        {
            using (var session = new GameSession())
            {
                // Cashing the first red packet opens a dialog here, and its OK leads to
                // RealConfirmView with a bind button.
                string output = session.Play("wait 5", PlayerMission, "wait 2", "click " + Novice + "Mission/Item0/BgRedPack/Packing", "wait 1",
                    "click " + Novice + "RedPackProcess/RedPackGroup/RedPack0/Packing", "wait 1", "show DialogView",
                    "click DialogView/Content/BtnGroup/BtnOk", "wait 2", "show RealConfirmView/Content");

                Assert.Contains("DialogView/Content/LabelContent text=\"完成实名认证即可领取红包\"", output);
                Assert.Contains("RealConfirmView/Content/NodeNotConfirm/BtnBind [button]", output);
                lock (session.State)
                {
                    // TreasureSum stays at 10 because the packet was not cashed.
                    Assert.Equal(10, session.State.Players.Values.Single().Player.TreasureSum);
                }
            }
        }

        /// <summary>
        /// A field of the seed player (files/seed.json), the start every new player copies.
        /// </summary>
        static int Seed(string field)
        {
            // Reads and parses the seed file anew on every call. A missing field or a non-numeric
            // value makes the call fail.
            return SeedFile()["Player"][field].GetValue<int>();
        }

        static int SeedItem(int from, int id)
        {
            // Takes the first item that matches both ItemFrom and ItemID. An item absent from the
            // seed counts as 0, like a player who starts without it.
            JsonNode item = SeedFile()["Items"].AsArray().FirstOrDefault(x => x["ItemFrom"].GetValue<int>() == from && x["ItemID"].GetValue<int>() == id);
            return item != null ? item["ItemCount"].GetValue<int>() : 0;
        }

        /// <summary>
        /// The seed's handed-in task already rewarded, so the Hall's boat button opens the task list.
        /// </summary>
        static void NoTaskToClaim(JsonNode seed)
        {
            // Single throws unless exactly one seed task has State 3. The node is changed in
            // place, before the session builds players from it.
            seed["PlayerQuests"].AsArray().Single(x => x["State"].GetValue<int>() == 3)["State"] = 2;
        }

        /// <summary>
        /// A session whose server seeds new players from an edited copy of files/seed.json.
        /// </summary>
        static GameSession Seeded(Action<JsonNode> edit)
        {
            return new GameSession(edit);
        }

        static JsonNode SeedFile()
        {
            // The path is relative to the test binaries, so seed.json must sit in a files folder
            // beside the test assembly.
            return JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "files", "seed.json")));
        }
    }
}
