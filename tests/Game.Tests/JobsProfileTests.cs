/*
 * Drives the profile, VIP, phone-binding, customer-service, settings, notice and ranking screens
 * with scripted GameSession commands, then checks both the printed interface and the server state.
 * Each test opens its own session in a using block and plays a list of click, type, slide, wait
 * and show commands. It then searches the returned text for element lines such as path text="..."
 * or path [button]. Server-side facts are read from session.State inside a lock on that same
 * object. Shared paths sit in constants, and RequestCode gets a sent code ready for the binding
 * tests.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The profile, settings and information screens, played from the Hall.
    /// </summary>
    public class JobsProfileTests
    {
        /// <summary>
        /// Clicking the avatar icon in the Hall's user info opens UserView, where the profile, VIP
        /// and binding tests start.
        /// </summary>
        const string Head = "click HallInfoView/Content/UserInfo/Head/IconMask/ImgIcon";
        // The Hall's bottom menu shows its buttons once Home is clicked.
        const string Menu = "click HallInfoView/Content/BottomMenu/BtnHome";
        /// <summary>
        /// Setting and Rank sit in the same bottom menu, so every test here plays Menu earlier in
        /// the same session before using them.
        /// </summary>
        const string Setting = "click HallInfoView/Content/BottomMenu/BtnSetting";
        const string Rank = "click HallInfoView/Content/BottomMenu/BtnRank";
        /// <summary>
        /// Adventure and Animal are path prefixes, not commands, and end in a slash so a child name
        /// can be appended, as in Adventure + "BtnPre".
        /// </summary>
        const string Adventure = "RankView/Content/ViewRoot/ViewAdventure/";
        const string Animal = "RankView/Content/ViewRoot/ViewAnimal/";

        /// <summary>
        /// One session covers three steps: typing a new message into EditSign, paging the VIP
        /// screen right twice, and following its recharge button into the shop's red-stone list.
        /// </summary>
        [Fact]
        public void EditsTheProfileMessageAndBrowsesTheVipTiersToTheRecharge()
        {
            using (var session = new GameSession())
            {
                // The waits let each newly opened screen appear before the next command targets
                // it; each show prints a subtree whose lines the assertions below search.
                string output = session.Play("wait 5", Head, "wait 2",
                    "type UserView/Content/EditSign 今天也要好好种菜", "wait 1",
                    "click UserView/Content/Vip", "wait 2",
                    "click VipView/Content/BtnRight", "click VipView/Content/BtnRight", "wait 1", "show VipView/Content",
                    "click VipView/Content/BtnRecharge", "wait 2", "show ShopView/Content/ViewRoot/ViewRedStone");

                // Two BtnRight clicks end on the VIP2 page, and its fourth description row
                // (Description3) names the sixth plot of land that tier unlocks.
                Assert.Contains("VipView/Content/VipTitle/LabelVip text=\"VIP2礼包\"", output);
                Assert.Contains("VipView/Content/Description3/LabelValue text=\"可解锁第<color=yellow>6</color>块土地。\"", output);
                // A priced row 0 in the red-stone list shows that the recharge button opened the
                // shop on that tab.
                Assert.Contains("ViewRedStone/ScrollView/Viewport/Content/0/Content/LabelName text=\"60元宝\"", output);
                // No confirm button is clicked after typing, yet the server's player record must
                // hold the new text, so typing alone saves the message.
                lock (session.State)
                {
                    // Single() also asserts that the session holds exactly one player.
                    Assert.Equal("今天也要好好种菜", session.State.Players.Values.Single().Player.Intro);
                }
            }
        }

        /// <summary>
        /// The session constructor accepts an edit of the seed JSON, so this player starts at
        /// VipLevel 5 with 1000 VIPExp.
        /// </summary>
        [Fact]
        public void AMaxTierPlayerOpensTheVipScreenOnTheMaxTier()
        {
            // VIP5 is the last row of vip_level.json.
            using (var session = new GameSession(seed => { seed["Player"]["VipLevel"] = 5; seed["Player"]["VIPExp"] = 1000; }))
            {
                string output = session.Play("wait 5", Head, "wait 2", "click UserView/Content/Vip", "wait 2", "show VipView/Content");

                // With no BtnRight clicks, the screen opens on the player's own tier, VIP5, and
                // its rows show that tier's wealth cap of 50000 and 20 red packets a day.
                Assert.Contains("VipView/Content/VipTitle/LabelVip text=\"VIP5礼包\"", output);
                Assert.Contains("VipView/Content/Description0/LabelValue text=\"财富值上限为  <color=red>50000</color>。\"", output);
                Assert.Contains("VipView/Content/Description2/LabelValue text=\"每日可开启 <color=yellow>20</color>个红包。\"", output);
            }
        }

        /// <summary>
        /// After a valid number and a BtnCode click, a toast confirms the send, a 60-second
        /// countdown label appears and BtnCode disappears from the node.
        /// </summary>
        [Fact]
        public void RequestsAnSmsCodeAndStartsTheCooldown()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", Head, "wait 2", "click UserView/Content/BtnRealConfirm", "wait 2",
                    "type RealConfirmView/Content/NodeNotConfirm/EditTelephone 13800138000",
                    "click RealConfirmView/Content/NodeNotConfirm/BtnCode", "wait 1",
                    "show ToastView", "show RealConfirmView/Content/NodeNotConfirm");

                Assert.Contains("ToastView/Content/Label text=\"发送成功等待接收手机验证码！\"", output);
                Assert.Contains("NodeNotConfirm/LabelTime text=\"60秒后可获取\"", output);
                // The check starts at the last show of RealConfirmView, so a BtnCode printed
                // earlier in the transcript does not count; only the node as it stands after the
                // request matters.
                Assert.DoesNotContain("NodeNotConfirm/BtnCode", output.Substring(output.LastIndexOf("> show RealConfirmView")));
                lock (session.State)
                {
                    // The requested number and a six-character code are stored on the player's
                    // session entry (SmsMobile, SmsCode), not on its Player record.
                    var me = session.State.Players.Values.Single();
                    Assert.Equal("13800138000", me.SmsMobile);
                    Assert.Equal(6, me.SmsCode.Length);
                }
            }
        }

        /// <summary>
        /// The code comes from server state through RequestCode, so the bind step types exactly the
        /// value that was sent.
        /// </summary>
        [Fact]
        public void BindsPhoneAlipayAccountAndName()
        {
            using (var session = new GameSession())
            {
                string code = RequestCode(session);
                string output = session.Play(
                    "type RealConfirmView/Content/NodeNotConfirm/EditAccount farmer@example.com",
                    "type RealConfirmView/Content/NodeNotConfirm/EditName 张三",
                    "type RealConfirmView/Content/NodeNotConfirm/EditCode " + code,
                    "click RealConfirmView/Content/NodeNotConfirm/BtnBind", "wait 1",
                    "show ToastView", "show RealConfirmView/Content/NodeConfirm");

                // After BtnBind, the screen switches from NodeNotConfirm to NodeConfirm, which
                // echoes the account, phone and name just bound.
                Assert.Contains("ToastView/Content/Label text=\"绑定完成！\"", output);
                Assert.Contains("NodeConfirm/LabelAccount text=\"farmer@example.com\"", output);
                Assert.Contains("NodeConfirm/LabelTelephone text=\"13800138000\"", output);
                Assert.Contains("NodeConfirm/LabelName text=\"张三\"", output);
                lock (session.State)
                {
                    var player = session.State.Players.Values.Single().Player;
                    Assert.Equal("13800138000", player.Mobile);
                    Assert.Equal("farmer@example.com", player.AlipayAccount);
                    Assert.Equal("张三", player.PlayerName);
                    // The first binding costs nothing: coins stay at 5000, the same amount that
                    // ChangesTheBindingForItsCost then spends on a change.
                    Assert.Equal(5000, player.Coin);
                }
            }
        }

        /// <summary>
        /// Binds once, pays for an edit through the confirm dialog, rebinds with a new account,
        /// then tries another change with no coins left.
        /// </summary>
        [Fact]
        public void ChangesTheBindingForItsCost()
        {
            using (var session = new GameSession())
            {
                string code = RequestCode(session);
                // After BtnOk the form reopens with the old account filled in, so only the account
                // is retyped before binding again; the trailing wait and second BtnChange test the
                // refusal at 0 coins.
                string output = session.Play(
                    "type RealConfirmView/Content/NodeNotConfirm/EditAccount farmer@example.com",
                    "type RealConfirmView/Content/NodeNotConfirm/EditName 张三",
                    "type RealConfirmView/Content/NodeNotConfirm/EditCode " + code,
                    "click RealConfirmView/Content/NodeNotConfirm/BtnBind", "wait 1",
                    "click RealConfirmView/Content/NodeConfirm/BtnChange", "wait 1", "show DialogView",
                    "click DialogView/Content/BtnGroup/BtnOk", "wait 1", "show RealConfirmView/Content/NodeNotConfirm",
                    "type RealConfirmView/Content/NodeNotConfirm/EditAccount new-farmer@example.com",
                    "click RealConfirmView/Content/NodeNotConfirm/BtnBind", "wait 1",
                    "show RealConfirmView/Content/NodeConfirm", "show HallInfoView/Content/UserInfo/Coin", "wait 3",
                    "click RealConfirmView/Content/NodeConfirm/BtnChange", "wait 1", "show ToastView");

                // Worked numbers: 5000 coins minus the 5000 change cost leaves the 0 shown in the
                // Hall's coin label, which is why the second BtnChange ends in the
                // not-enough-coins toast.
                Assert.Contains("是否花费5000阳光币修改信息？", output);
                Assert.Contains("NodeNotConfirm/EditAccount input=\"farmer@example.com\"", output);
                Assert.Contains("NodeConfirm/LabelAccount text=\"new-farmer@example.com\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"0\"", output);
                Assert.Contains("ToastView/Content/Label text=\"金币不足无法修改\"", output);
                lock (session.State)
                {
                    var player = session.State.Players.Values.Single().Player;
                    // The rebinding replaced the account on the Player record, and the coin
                    // balance matches the 0 shown in the Hall.
                    Assert.Equal("new-farmer@example.com", player.AlipayAccount);
                    Assert.Equal(0, player.Coin);
                }
            }
        }

        [Fact]
        public void SendsFeedbackToTheService()
        {
            using (var session = new GameSession())
            {
                // The service screen is reached from the bottom menu; a message of at least ten
                // characters is typed and sent.
                string output = session.Play("wait 5", Menu, "wait 1", "click HallInfoView/Content/BottomMenu/BtnService", "wait 2",
                    "type ServiceView/Content/InputMessage 我的小麦成熟后收获不了，请帮忙看看",
                    "click ServiceView/Content/BtnSend", "wait 1", "show ToastView", "show ServiceView/Content/InputMessage");

                // A successful send clears InputMessage, so its printed input is empty.
                Assert.Contains("ToastView/Content/Label text=\"发送成功，客服会第一时间回复您，请关注邮件\"", output);
                Assert.Contains("ServiceView/Content/InputMessage input=\"\"", output);
                lock (session.State)
                {
                    // Feedbacks lives on World rather than on the player; Single() checks that
                    // exactly one message was stored and that it carries the only player's ID.
                    var feedback = session.State.World.Feedbacks.Single();
                    Assert.Equal("我的小麦成熟后收获不了，请帮忙看看", feedback.Content);
                    Assert.Equal(session.State.Players.Keys.Single(), feedback.PlayerID);
                }
            }
        }

        [Fact]
        public void OpensAQQChatWithEitherServiceContact()
        {
            using (var session = new GameSession())
            {
                // Both service buttons are clicked in one run, and each must print its own contact
                // number.
                string output = session.Play("wait 5", Menu, "wait 1", "click HallInfoView/Content/BottomMenu/BtnService", "wait 2",
                    "click ServiceView/Content/BtnService1", "click ServiceView/Content/BtnService2", "wait 1");

                Assert.Contains("Would open QQ chat with 10001", output);
                Assert.Contains("Would open QQ chat with 10002", output);
            }
        }

        /// <summary>
        /// The volumes survive closing and reopening SettingView: the second show prints the slider
        /// values set before BtnClose.
        /// </summary>
        [Fact]
        public void AdjustsMusicAndSoundVolumeAndKeepsThem()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", Menu, "wait 1", Setting, "wait 2",
                    "slide SettingView/Content/SliderBgm 0.3", "slide SettingView/Content/SliderSfx 0.6",
                    "click SettingView/Content/BtnClose", "wait 1", Setting, "wait 1", "show SettingView/Content");

                Assert.Contains("SettingView/Content/SliderBgm value=0.3", output);
                Assert.Contains("SettingView/Content/SliderSfx value=0.6", output);
            }
        }

        /// <summary>
        /// The solo game's settings (the in-game screen a player can reach) keep the volumes but hide share and quit;
        /// SettingView hides the auto-dice toggle in every game and shows auto-ore only in the multiplayer game.
        /// </summary>
        [Fact]
        public void TheSoloGamesSettingsKeepTheVolumesWithoutShareQuitOrToggles()
        {
            using (var session = new GameSession())
            {
                // Reaching the solo game's settings means clicking the island button, closing its
                // help screen and starting a single game; only then is the game's own setting
                // button clicked.
                string output = session.Play("wait 5", "click HallView/Map/Content/BtnIsland", "wait 2", "click IslandHelpView/Content/BtnClose",
                    "click IslandView/Content/BtnStart", "wait 3", "click IslandSingleGameView/Content/BtnSetting", "wait 2",
                    "slide SettingView/Content/SliderSfx 0.4", "show SettingView");

                // Checks are limited to the text after the last show of SettingView, so no earlier
                // printout can satisfy or break them.
                string settings = output.Substring(output.LastIndexOf("> show SettingView"));
                Assert.Contains("SettingView/Content/SliderSfx value=0.4", settings);
                Assert.DoesNotContain("BtnShare", settings);
                Assert.DoesNotContain("BtnQuit", settings);
                Assert.DoesNotContain("ToggleAutoOre", settings);
                Assert.DoesNotContain("ToggleAutoDice", settings);
                lock (session.State)
                {
                    // A non-null SingleRoom confirms the settings were opened inside a running
                    // solo game.
                    Assert.NotNull(session.State.Players.Values.Single().SingleRoom);
                }
            }
        }

        [Fact]
        public void SharesTheGame()
        {
            using (var session = new GameSession())
            {
                // The share call is only printed, so the test matches the printed share request
                // with its title.
                string output = session.Play("wait 5", Menu, "wait 1", Setting, "wait 2", "click SettingView/Content/BtnShare", "wait 1");

                Assert.Contains("WeChat would share \"【新阳光农场】\" www.farm-share.example", output);
            }
        }

        /// <summary>
        /// The log-out request leaves before the game quits; the game doesn't wait for its answer (nor would a phone),
        /// so whether the server ends the session before the process is gone is not checked here.
        /// </summary>
        [Fact]
        public void LogsOutAndQuits()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", Menu, "wait 1", Setting, "wait 2", "click SettingView/Content/BtnQuit", "wait 1", "show SettingView");

                // IndexOf returns -1 when the request line is missing, so requiring more than 0
                // proves it was logged; Application.Quit must come after it, which shows the
                // request left first.
                int logout = output.IndexOf("发送HTTP请求 url: " + session.Url + "/Player/Logout");
                Assert.True(logout > 0);
                Assert.True(output.IndexOf("Application.Quit") > logout);
                // No echo of the final show command appears, which the test takes as proof that
                // the game had quit before reading it.
                Assert.DoesNotContain("> show SettingView", output);
            }
        }

        [Fact]
        public void OpensTheEventPageOfTheChosenNotice()
        {
            using (var session = new GameSession())
            {
                // The first Sprite click happens while tab 0 is selected and opens event page 1.
                // After Toggle1, the same Sprite opens page 2, so the page follows the chosen tab.
                string output = session.Play("wait 5", Menu, "wait 1", "click HallInfoView/Content/BottomMenu/BtnMessage", "wait 3",
                    "show NoticeView/Content/ToggleGroup", "click NoticeView/Content/NodeView/Sprite", "click NoticeView/Content/ToggleGroup/Toggle1", "wait 2",
                    "show NoticeView/Content/NodeView", "click NoticeView/Content/NodeView/Sprite");

                // A tab per event, with its name.
                Assert.Contains("NoticeView/Content/ToggleGroup/Toggle0/Label text=\"开服活动\"", output);
                Assert.Contains("NoticeView/Content/ToggleGroup/Toggle1/Label text=\"丰收周\"", output);
                Assert.Contains("Application.OpenURL https://farm.example/event/1", output);
                // The Sprite is still printed as a button after the tab switch, so the second page
                // can be opened.
                Assert.Contains("NoticeView/Content/NodeView/Sprite [button]", output);
                Assert.Contains("Application.OpenURL https://farm.example/event/2", output);
            }
        }

        [Fact]
        public void ShowsTheHelpScreenAndTheFourRankings()
        {
            using (var session = new GameSession())
            {
                // The help screen is opened, shown, closed and shown again. The rankings are then
                // opened and their root is printed.
                string output = session.Play("wait 5", Menu, "wait 1", "click HallInfoView/Content/BottomMenu/BtnIntrodution", "wait 2",
                    "show IntrodutionView/Content/BtnClose", "click IntrodutionView/Content/BtnClose", "wait 1", "show IntrodutionView",
                    Rank, "wait 3", "show RankView/Content/ViewRoot");

                Assert.Contains("IntrodutionView/Content/BtnClose [button]", output);
                // After BtnClose, showing IntrodutionView fails with No object, so closing removes
                // the screen instead of only hiding it.
                Assert.Contains("error: No object at FrameworkEngine/UIRoot/IntrodutionView", output);
                // list is the shared middle of every ranking row path; rows are numbered from 0,
                // and all four ranking views print under one ViewRoot.
                string list = "/ScrollView/Viewport/Content/";
                Assert.Contains("ViewWealth" + list + "0/Content/LabelName text=\"阿牛\"", output);
                Assert.Contains("ViewWealth" + list + "1/Content/LabelName text=\"农场主\"", output);
                // Row 1 of the wealth ranking carries a score of 5000, the coin count the seeded
                // player starts with in the binding tests.
                Assert.Contains("ViewWealth" + list + "1/Content/LabelScore text=\"5000\"", output);
                Assert.Contains("ViewAdventure" + list + "0/Content/LabelScore text=\"8800\"", output);
                Assert.Contains("ViewAnimal" + list + "2/Content/LabelName text=\"老王\"", output);
                Assert.Contains("ViewRedpackage" + list + "0/Content/LabelScore text=\"66\"", output);
            }
        }

        [Fact]
        public void ClaimsTheLastAdventureRankReward()
        {
            using (var session = new GameSession())
            {
                // After BtnPre, the player's own row ItemSelf shows a score and a reward button;
                // claiming it mails the reward and reports that in a toast.
                string output = session.Play("wait 5", Menu, "wait 1", Rank, "wait 3",
                    "click " + Adventure + "BtnPre", "wait 1", "show " + Adventure + "ItemSelf",
                    "click " + Adventure + "ItemSelf/Content/Reward/BtnReward", "wait 1", "show ToastView", "show RankView/Content/ToggleGroup");

                Assert.Contains(Adventure + "ItemSelf/Content/LabelScore text=\"9500\"", output);
                Assert.Contains("ToastView/Content/Label text=\"奖励已发放至邮箱。\"", output);
                // Only tab 1 loses its Sign: the adventure reward is claimed, while tab 2 keeps
                // its Sign because LastFightRank.IsReceive is still 0.
                string tabs = output.Substring(output.LastIndexOf("> show RankView/Content/ToggleGroup"));
                Assert.DoesNotContain("Toggle1/Sign", tabs);
                Assert.Contains("Toggle2/Sign", tabs);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(1, me.LastAdventureRank.IsReceive);
                    Assert.Equal(0, me.LastFightRank.IsReceive);
                    // The reward arrives as the newest mail, with MailType 3 and item counts 1200
                    // and 20 in that order.
                    var mail = me.Mails.Last();
                    Assert.Equal(3, mail.MailType);
                    Assert.Equal(new[] { 1200, 20 }, mail.MailItems.Select(x => x.ItemCount));
                }
            }
        }

        /// <summary>
        /// Unlike the adventure test, the claim is made from row 0 of the arena list rather than
        /// from ItemSelf, and it still marks LastFightRank received.
        /// </summary>
        [Fact]
        public void ClaimsTheLastArenaRankRewardFromItsRow()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", Menu, "wait 1", Rank, "wait 3",
                    "click " + Animal + "BtnPre", "wait 1", "show " + Animal + "ScrollView/Viewport/Content/0",
                    "click " + Animal + "ScrollView/Viewport/Content/0/Content/BtnReward", "wait 1", "show ToastView", "show RankView/Content/ToggleGroup");

                Assert.Contains(Animal + "ScrollView/Viewport/Content/0/Content/LabelScore text=\"45000\"", output);
                Assert.Contains("ToastView/Content/Label text=\"奖励已发放至邮箱。\"", output);
                string tabs = output.Substring(output.LastIndexOf("> show RankView/Content/ToggleGroup"));
                Assert.DoesNotContain("Toggle2/Sign", tabs);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(1, me.LastFightRank.IsReceive);
                    // The newest mail carries the arena reward's item counts, 1500 and 2, in that
                    // order.
                    Assert.Equal(new[] { 1500, 2 }, me.Mails.Last().MailItems.Select(x => x.ItemCount));
                }
            }
        }

        /// <summary>
        /// Typing the same text twice must produce only one SetIntro request, so a message equal to
        /// the stored one is not sent again.
        /// </summary>
        [Fact]
        public void TheProfileMessageIsSentOnlyWhenItChanged()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", Head, "wait 2", "type UserView/Content/EditSign 种菜", "wait 1",
                    "type UserView/Content/EditSign 种菜", "wait 1");

                // The transcript is split into lines, and exactly one line may log the SetIntro
                // request.
                Assert.Single(output.Split('\n'), x => x.Contains("发送HTTP请求 url: " + session.Url + "/Player/SetIntro"));
                lock (session.State)
                {
                    Assert.Equal("种菜", session.State.Players.Values.Single().Player.Intro);
                }
            }
        }

        [Fact]
        public void BindingChecksThePhoneNumberTheFieldsAndTheCode()
        {
            using (var session = new GameSession())
            {
                // Send queues commands without returning output; WaitFor must then report the
                // wrong-number toast caused by a ten-digit number.
                session.Send("wait 5", Head, "wait 2", "click UserView/Content/BtnRealConfirm", "wait 2",
                    "type RealConfirmView/Content/NodeNotConfirm/EditTelephone 1380013800",
                    "click RealConfirmView/Content/NodeNotConfirm/BtnCode", "wait 1", "show ToastView");
                Assert.True(session.WaitFor("ToastView/Content/Label text=\"请输入正确的手机号码\""));
                lock (session.State)
                {
                    // The rejected number never reaches the server: SmsCode stays null.
                    Assert.Null(session.State.Players.Values.Single().SmsCode);
                }

                // With eleven digits, the request goes through and a code is stored.
                session.Send("type RealConfirmView/Content/NodeNotConfirm/EditTelephone 13800138000",
                    "wait 3", "click RealConfirmView/Content/NodeNotConfirm/BtnCode", "wait 1", "show ToastView");
                Assert.True(session.WaitFor("发送成功等待接收手机验证码！"));
                string code;
                lock (session.State)
                {
                    code = session.State.Players.Values.Single().SmsCode;
                }
                // wrong is a six-digit value that differs from the real code: 111111, or 222222 if
                // the code happens to be 111111.
                string wrong = code == "111111" ? "222222" : "111111";
                // The first BtnBind has no name typed; the second has every field but the wrong
                // code, and its request is answered with error 403 in a dialog.
                string output = session.Play(
                    "type RealConfirmView/Content/NodeNotConfirm/EditAccount farmer@example.com",
                    "type RealConfirmView/Content/NodeNotConfirm/EditCode " + code,
                    "click RealConfirmView/Content/NodeNotConfirm/BtnBind", "wait 1",
                    "type RealConfirmView/Content/NodeNotConfirm/EditName 张三",
                    "type RealConfirmView/Content/NodeNotConfirm/EditCode " + wrong,
                    "click RealConfirmView/Content/NodeNotConfirm/BtnBind", "wait 1", "show DialogView", "show RealConfirmView/Content");

                // Only one EndBindMobile request appears, so the attempt without a name was
                // stopped before any request went out.
                Assert.Single(output.Split('\n'), x => x.Contains("发送HTTP请求 url: " + session.Url + "/Player/EndBindMobile"));
                Assert.Contains("错误码:403,验证码错误", output);
                // After the failed bind the form stays on NodeNotConfirm with BtnBind still
                // clickable.
                Assert.Contains("RealConfirmView/Content/NodeNotConfirm/BtnBind [button]", output);
                lock (session.State)
                {
                    var player = session.State.Players.Values.Single().Player;
                    Assert.Equal("", player.Mobile);
                    Assert.Equal("", player.AlipayAccount);
                }
            }
        }

        [Fact]
        public void FeedbackNeedsTenCharactersAndFiveMinutesBetweenSends()
        {
            using (var session = new GameSession())
            {
                // A four-character message is sent first, then a valid one, then another valid one
                // four seconds later, inside the five-minute wait.
                string output = session.Play("wait 5", Menu, "wait 1", "click HallInfoView/Content/BottomMenu/BtnService", "wait 2",
                    "type ServiceView/Content/InputMessage 收不了菜", "click ServiceView/Content/BtnSend", "wait 1", "show ToastView", "wait 3",
                    "type ServiceView/Content/InputMessage 我的小麦成熟后收获不了，请帮忙看看", "click ServiceView/Content/BtnSend", "wait 4",
                    "type ServiceView/Content/InputMessage 还有我的狗也不见了，请帮忙看看", "click ServiceView/Content/BtnSend", "wait 1", "show ToastView",
                    "show ServiceView/Content/InputMessage");

                Assert.Contains("ToastView/Content/Label text=\"发送内容请不要小于10个字符。\"", output);
                Assert.Contains("ToastView/Content/Label text=\"稍等!每5分钟只能发送一次哦！\"", output);
                // A refused send keeps the typed text in InputMessage, whereas a successful one
                // clears it.
                Assert.Contains("ServiceView/Content/InputMessage input=\"还有我的狗也不见了，请帮忙看看\"", output);
                lock (session.State)
                {
                    // Neither refused message was stored; only the valid message sent between them
                    // is in Feedbacks.
                    Assert.Equal("我的小麦成熟后收获不了，请帮忙看看", session.State.World.Feedbacks.Single().Content);
                }
            }
        }

        [Fact]
        public void TheHallRankBadgeStaysUntilBothRewardsAreClaimedAndEachIsClaimedOnce()
        {
            using (var session = new GameSession())
            {
                // The same reward button is clicked twice: the second click draws error 405 in a
                // dialog, which BtnOk closes before RankView is left.
                string output = session.Play("wait 5", Menu, "wait 1", Rank, "wait 3",
                    "click " + Adventure + "BtnPre", "wait 1", "click " + Adventure + "ItemSelf/Content/Reward/BtnReward", "wait 1",
                    "click " + Adventure + "ItemSelf/Content/Reward/BtnReward", "wait 1", "show DialogView",
                    "click DialogView/Content/BtnGroup/BtnOk", "click RankView/Content/BtnClose", "wait 1",
                    "show HallInfoView/Content/BottomMenu/BtnRank",
                    Rank, "wait 3", "click " + Animal + "BtnPre", "wait 1", "click " + Animal + "ItemSelf/Content/Reward/BtnReward", "wait 1",
                    "click RankView/Content/BtnClose", "wait 1", "show HallInfoView/Content/BottomMenu");

                Assert.Contains("错误码:405,奖励已领取", output);
                // first runs from the first show of BtnRank up to the next click, so only that
                // printout is checked for the badge still being there after one claim.
                string first = output.Substring(output.IndexOf("> show HallInfoView/Content/BottomMenu/BtnRank"));
                Assert.Contains("HallInfoView/Content/BottomMenu/BtnRank/Sign", first.Substring(0, first.IndexOf("> click")));
                // After the arena reward is also claimed, the last printout of the menu has
                // BtnRank without its Sign child.
                string last = output.Substring(output.LastIndexOf("> show HallInfoView/Content/BottomMenu"));
                Assert.Contains("HallInfoView/Content/BottomMenu/BtnRank [button]", last);
                Assert.DoesNotContain("BtnRank/Sign", last);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    // Each ranking mailed one reward, so the second click on the adventure reward
                    // created no extra mail.
                    Assert.Single(me.Mails, x => x.Title == "冒险排行榜奖励");
                    Assert.Single(me.Mails, x => x.Title == "斗兽排行榜奖励");
                }
            }
        }

        /// <summary>
        /// Opens the binding screen from the Hall, asks a code for 13800138000 and returns the code the server sent.
        /// </summary>
        static string RequestCode(GameSession session)
        {
            // Uses Send and WaitFor instead of Play, so the session stays open on RealConfirmView
            // for the caller's further Play steps.
            session.Send("wait 5", Head, "wait 2", "click UserView/Content/BtnRealConfirm", "wait 2",
                "type RealConfirmView/Content/NodeNotConfirm/EditTelephone 13800138000",
                "click RealConfirmView/Content/NodeNotConfirm/BtnCode", "wait 1", "show ToastView");
            Assert.True(session.WaitFor("发送成功等待接收手机验证码！"));
            lock (session.State)
            {
                // The code is read under the lock straight from server state, and callers type it
                // into EditCode.
                return session.State.Players.Values.Single().SmsCode;
            }
        }
    }
}
