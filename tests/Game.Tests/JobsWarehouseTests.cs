/*
 * Drives a fresh GameSession per test through scripted UI commands ("wait", "click", "type",
 * "press", "show") that open the market from the hall or ranch, or the warehouse from the bottom
 * menu, then checks both the returned text transcript and the server-side state of the one guest
 * player. The step arrays are shared prefixes that Steps joins with each test's own commands. Most
 * tests call Play once and assert on its output. A few split the run: Send, then WaitFor a line,
 * then change or read session.State under a lock, then Play again. The lines printed during the
 * earlier Send steps still turn up in the string Play returns. Every check of player state holds a
 * lock on session.State, and the two tests that set State fields directly do so before any step
 * runs.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The market (Goods, SellItem, SellAnimal), the warehouse and its popups, played from the Hall.
    /// </summary>
    public class JobsWarehouseTests
    {
        /// <summary>
        /// UI paths use a numeric segment such as "/1/Content" to reach the row at that index of a
        /// scroll list, so the constants here end at the list's Content node and tests add the row.
        /// </summary>
        const string SeedList = "GoodsView/Content/ViewRoot/ViewBuy/ScrollViewSeed/Viewport/Content";
        const string SellCropList = "GoodsView/Content/ViewRoot/ViewSell/ScrollViewCrop/Viewport/Content";
        const string SellAnimalList = "GoodsView/Content/ViewRoot/ViewSell/ScrollViewAnimal/Viewport/Content";
        /// <summary>
        /// Smelt is the key-upgrade sub-view, whose NodeSmelt0 and NodeSmelt1 rows are the first
        /// two upgrade grades; SmeltOre is the first row of the ore-smelting sub-view reached
        /// through its second toggle.
        /// </summary>
        const string Smelt = "GoodsView/Content/ViewRoot/ViewSmelt/ViewUpgrade";
        const string SmeltOre = "GoodsView/Content/ViewRoot/ViewSmelt/ViewSmelt/NodeSmelt0";
        const string WareCropList = "WarehouseView/Content/ViewRoot/ViewCrop/ScrollViewCrop/Viewport/Content";
        const string WareAnimalList = "WarehouseView/Content/ViewRoot/ViewAnimal/ScrollView/Viewport/Content";
        /// <summary>
        /// The red packet tab lists packets, while KeyList below is a second scroll view on that
        /// same tab and shows keys.
        /// </summary>
        const string RedpacketList = "WarehouseView/Content/ViewRoot/ViewRedpacket/ScrollViewRedpacket/Viewport/Content";
        /// <summary>
        /// Path to the real-name form that opens when a red packet is opened without that info; the
        /// red packet test fills its telephone, code, account and name fields.
        /// </summary>
        const string Bind = "RealConfirmView/Content/NodeNotConfirm";
        const string KeyList = "WarehouseView/Content/ViewRoot/ViewRedpacket/ScrollViewScissors/Viewport/Content";
        const string GloveList = "WarehouseView/Content/ViewRoot/ViewCrop/ScrollViewGlove/Viewport/Content";
        const string DogList = "WarehouseView/Content/ViewRoot/ViewCrop/ScrollViewDog/Viewport/Content";
        /// <summary>
        /// Rows of the red packet exchange record popup, which is opened from the red packet tab.
        /// </summary>
        const string RecordList = "ExchangeRecordView/Content/ScrollView/Viewport/Content";

        /// <summary>
        /// Each prefix begins with "wait 5" to let the hall load before the first click; the
        /// trailing wait gives the opened view time to show.
        /// </summary>
        static readonly string[] OpenGoods =
        {
            "wait 5", "click HallView/Map/Content/BtnGoods", "wait 2",
        };

        /// <summary>
        /// Opens the market from the ranch screen rather than the hall map, so later checks read
        /// the coin label on RanchView rather than HallInfoView.
        /// </summary>
        static readonly string[] OpenGoodsFromRanch =
        {
            "wait 5", "click HallView/Map/Content/BtnPasture", "wait 3", "click RanchView/Content/BtnGoods", "wait 2",
        };

        /// <summary>
        /// The warehouse button sits in the bottom menu, which BtnHome unfolds first; one test
        /// later clicks BtnWareHouse without BtnHome because the menu stays open.
        /// </summary>
        static readonly string[] OpenWarehouse =
        {
            "wait 5", "click HallInfoView/Content/BottomMenu/BtnHome", "wait 1", "click HallInfoView/Content/BottomMenu/BtnWareHouse", "wait 2",
        };

        /// <summary>
        /// The guest playing (the neighbours' farms are players too, from 9001).
        /// </summary>
        static GameServer.PlayerState Me(GameSession session)
        {
            // Single throws unless exactly one player has an ID of 10001 or more, so a test fails
            // loudly if the session ever seeds a second guest. Callers hold the lock on
            // session.State before calling this.
            return session.State.Players.Values.Single(x => x.Player.PlayerID >= 10001);
        }

        static string[] Steps(string[] start, params string[] more)
        {
            // Returns a new array, leaving the shared static prefix arrays unchanged for the other
            // tests.
            return start.Concat(more).ToArray();
        }

        [Fact]
        public void BuySeeds()
        {
            // Each test owns its own session, so coin and item counts always start from the same
            // seeded values: 5000 coins for the guest.
            using (var session = new GameSession())
            {
                // The typed 3 plus one BtnAdd makes 4 seeds, so the cost shown must be for four.
                string output = session.Play(Steps(OpenGoods,
                    "click " + SeedList + "/1/Content/BtnBuy", "wait 1", "type BuySeedView/Content/Count/LabelValue 3",
                    "click BuySeedView/Content/Count/BtnAdd", "show BuySeedView/Content/Cost", "click BuySeedView/Content/BtnBuy", "wait 2",
                    "show DialogView", "show HallInfoView/Content/UserInfo/Coin"));

                // 4 seeds cost 60, so one seed of this row costs 15.
                Assert.Contains("BuySeedView/Content/Cost/LabelValue text=\"60\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"购买玉米成功。\"", output);
                // 5000 - 60 = 4940, shown on the hall coin label after the buy.
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"4940\"", output);
                // The game updates this state on its own, so it is read under the same lock used
                // throughout these tests.
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(4940, me.Player.Coin);
                    // ItemFrom 2 holds seeds; this row's seed starts at 6 (see the too-few-coins
                    // test), so 6 + 4 = 10.
                    Assert.Equal(10, me.Items.Single(x => x.ItemFrom == 2 && x.ItemID == 2).ItemCount);
                }
            }
        }

        [Fact]
        public void AHugeTypedSeedCountIsCappedToWhatTheCoinsBuy()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenGoods,
                    "click " + SeedList + "/1/Content/BtnBuy", "wait 1", "type BuySeedView/Content/Count/LabelValue 200000000",
                    "show BuySeedView/Content/Count", "show BuySeedView/Content/Cost", "click BuySeedView/Content/BtnBuy", "wait 2"));

                // The input field is rewritten to the largest count the coins pay for: 5000 / 15 =
                // 333 with 5 left over.
                Assert.Contains("BuySeedView/Content/Count/LabelValue input=\"333\"", output);
                // 333 x 15 = 4995.
                Assert.Contains("BuySeedView/Content/Cost/LabelValue text=\"4995\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(5, me.Player.Coin);
                    // 6 seeds already held plus the 333 bought.
                    Assert.Equal(339, me.Items.Single(x => x.ItemFrom == 2 && x.ItemID == 2).ItemCount);
                }
            }
        }

        [Fact]
        public void BuyProduceWithTheCropTax()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenGoodsFromRanch,
                    "click GoodsView/Content/ViewRoot/ViewBuy/ScrollViewCrop/Viewport/Content/2/Content/BtnBuy", "wait 1",
                    "type BuyCropView/Content/Count/LabelValue 3", "show BuyCropView/Content/Cost", "click BuyCropView/Content/BtnBuy", "wait 2",
                    "show DialogView", "show RanchView/Content/UserInfo/Coin"));

                // 3 produce cost 132, so 44 each; the name says this price already includes the
                // crop tax.
                Assert.Contains("BuyCropView/Content/Cost/LabelValue text=\"132\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"购买胡萝卜成功。\"", output);
                Assert.Contains("RanchView/Content/UserInfo/Coin/TextValue text=\"4868\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(4868, me.Player.Coin);
                    Assert.Equal(3, me.Items.Single(x => x.ItemFrom == 1 && x.ItemID == 3).ItemCount);
                }
            }
        }

        [Fact]
        public void AHugeTypedProduceCountIsCappedToWhatTheCoinsBuy()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenGoodsFromRanch,
                    "click GoodsView/Content/ViewRoot/ViewBuy/ScrollViewCrop/Viewport/Content/2/Content/BtnBuy", "wait 1",
                    "type BuyCropView/Content/Count/LabelValue 200000000", "show BuyCropView/Content/Count", "show BuyCropView/Content/Cost",
                    "click BuyCropView/Content/BtnBuy", "wait 2"));

                // Capped as with seeds: 5000 / 44 = 113, remainder 28.
                Assert.Contains("BuyCropView/Content/Count/LabelValue input=\"113\"", output);
                // 113 x 44 = 4972.
                Assert.Contains("BuyCropView/Content/Cost/LabelValue text=\"4972\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    // 5000 - 4972 = 28 left.
                    Assert.Equal(28, me.Player.Coin);
                    // ItemFrom 1 holds produce; none of this one was held before, so the count
                    // equals what was bought.
                    Assert.Equal(113, me.Items.Single(x => x.ItemFrom == 1 && x.ItemID == 3).ItemCount);
                }
            }
        }

        [Fact]
        public void SellCropsAtTheMarket()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenGoods,
                    "click GoodsView/Content/ToggleGroup/Toggle1", "wait 1", "click " + SellCropList + "/0/Content/BtnSell", "wait 1",
                    "show SellItemView/Content/Cost", "type SellItemView/Content/Count/LabelValue 5", "click SellItemView/Content/BtnSell", "wait 2",
                    "show DialogView", "show SellItemView", "show " + SellCropList, "show HallInfoView/Content/UserInfo/Coin"));

                // Shown before typing 5: the count starts at the whole stack of 12, at 20 each,
                // giving 240.
                Assert.Contains("SellItemView/Content/Cost/LabelValue text=\"240\"", output);
                // Five sold at 20 give 100.
                Assert.Contains("DialogView/Content/LabelContent text=\"出售成功,获得100阳光币。\"", output);
                // "show" on a closed view prints this error line, which proves the sell popup
                // closed after the sale.
                Assert.Contains("error: FrameworkEngine/UIRoot/SellItemView is not active", output);
                // 12 - 5 leaves 7 in the first row.
                Assert.Contains(SellCropList + "/0/Content/LabelCount text=\"7\"", output);
                // The second row is untouched; the warehouse test sells from it later.
                Assert.Contains(SellCropList + "/1/Content/LabelCount text=\"4\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"5100\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(5100, me.Player.Coin);
                    Assert.Equal(7, me.Items.Single(x => x.ItemFrom == 1 && x.ItemID == 1).ItemCount);
                }
            }
        }

        [Fact]
        public void SellAnUnderweightAnimal()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenGoods,
                    "click GoodsView/Content/ToggleGroup/Toggle1", "wait 1", "click GoodsView/Content/ViewRoot/ViewSell/ToggleGroup/Toggle1", "wait 1",
                    "show " + SellAnimalList, "click " + SellAnimalList + "/0/Content/BtnSell", "wait 1", "show SellAnimalView",
                    "click SellAnimalView/Content/BtnSell", "wait 2", "show DialogView", "show SellAnimalView", "show " + SellAnimalList,
                    "show HallInfoView/Content/UserInfo/Coin"));

                // Only the chicken under its MinWeight is for sale here; the goose in the warehouse is not.
                Assert.Contains(SellAnimalList + "/0/Content/LabelWeight text=\"1斤\"", output);
                // No second row at all: the list holds only animals that can still be sold here.
                Assert.DoesNotContain(SellAnimalList + "/1", output);
                // One jin at 25 a jin matches the 25 coins in the dialog below.
                Assert.Contains("SellAnimalView/Content/LabelPrice text=\"25/斤\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"出售成功,获得25阳光币。\"", output);
                Assert.Contains("error: FrameworkEngine/UIRoot/SellAnimalView is not active", output);
                // Only the transcript after the dialog is searched, so the chicken row seen before
                // the sale must be gone from the refreshed list.
                Assert.DoesNotContain(SellAnimalList + "/0/Content/LabelWeight text=\"1斤\"", output.Substring(output.IndexOf("> show DialogView")));
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"5025\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(5025, me.Player.Coin);
                    // Stock 11 is the chicken just sold; stock 12, the goose, stays.
                    Assert.DoesNotContain(me.Stocks, x => x.StockNo == 11);
                    Assert.Contains(me.Stocks, x => x.StockNo == 12);
                }
            }
        }

        [Fact]
        public void SmeltThreeKeysIntoOneOfTheNextGrade()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenGoods,
                    "click GoodsView/Content/ToggleGroup/Toggle2", "wait 1", "show " + Smelt + "/NodeSmelt1",
                    "click " + Smelt + "/NodeSmelt0/BtnSmelt", "wait 3", "show " + Smelt));

                // Before: one silver key, too few to smelt into gold.
                Assert.Contains(Smelt + "/NodeSmelt1/BtnSmeltGray", output);
                // The first row's copper key count went from 3 to 0 out of the 3 one upgrade
                // takes.
                Assert.Contains(Smelt + "/NodeSmelt0/ItemCommon/Label text=\"<color=#ff4200>0</color><color=#8aff00>/3</color>\"", output);
                // The upgrade label counts the next grade: one silver key before, two after.
                Assert.Contains(Smelt + "/NodeSmelt0/ItemUpgrade/Label text=\"<color=#fff600>2</color>\"", output);
                // With two silver keys now held, the second grade still shows short of its 3.
                Assert.Contains(Smelt + "/NodeSmelt1/ItemCommon/Label text=\"<color=#ff4200>2</color><color=#8aff00>/3</color>\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    // The copper key entry is removed from Items rather than left at zero.
                    Assert.DoesNotContain(me.Items, x => x.ItemFrom == 8 && x.ItemID == 1);
                    // ItemFrom 8 holds keys; ItemID 2 is the grade made from three of ItemID 1.
                    Assert.Equal(2, me.Items.Single(x => x.ItemFrom == 8 && x.ItemID == 2).ItemCount);
                }
            }
        }

        [Fact]
        public void SmeltOreIntoAKey()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenGoods,
                    "click GoodsView/Content/ToggleGroup/Toggle2", "wait 1", "click GoodsView/Content/ViewRoot/ViewSmelt/ToggleGroup/Toggle1", "wait 1",
                    "click " + SmeltOre + "/BtnAdd", "click " + SmeltOre + "/BtnAdd", "show " + SmeltOre,
                    "click " + SmeltOre + "/BtnSmelt", "wait 3", "show ToastView", "show " + SmeltOre));

                // Two copper ores (the most one smelt takes) are sure to give a key.
                Assert.Contains(SmeltOre + "/LabelPercent text=\"100%\"", output);
                // After two BtnAdd clicks the ore count reads 2 of 2, and the chance is 100%; the
                // failed-smelt test shows one ore gives 50%.
                Assert.Contains(SmeltOre + "/ItemCommon/Label text=\"<color=#8aff00>2</color><color=#8aff00>/2</color>\"", output);
                Assert.Contains("ToastView/Content/Label text=\"熔炼成功,获得一把铜钥匙！\"", output);
                // After the smelt both ores are spent, so the count drops to 0 of 2.
                Assert.Contains(SmeltOre + "/ItemCommon/Label text=\"<color=#ff4200>0</color><color=#8aff00>/2</color>\"", output);
                // Three copper keys before the smelt plus the one made.
                Assert.Contains(SmeltOre + "/ItemUpgrade/Label text=\"<color=#fff600>4</color>\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    // ItemFrom 10 ItemID 4 is the ore; using both removes the entry.
                    Assert.DoesNotContain(me.Items, x => x.ItemFrom == 10 && x.ItemID == 4);
                    Assert.Equal(4, me.Items.Single(x => x.ItemFrom == 8 && x.ItemID == 1).ItemCount);
                }
            }
        }

        [Fact]
        public void SellCropsFromTheWarehouse()
        {
            using (var session = new GameSession())
            {
                // The second crop tab lists produce in the warehouse; its second row is the corn
                // this test sells.
                string output = session.Play(Steps(OpenWarehouse,
                    "click WarehouseView/Content/ViewRoot/ViewCrop/ToggleGroup/Toggle1", "wait 1", "click " + WareCropList + "/1/Content/BtnSell", "wait 1",
                    "click SellItemView/Content/Count/BtnDel", "show SellItemView/Content/Cost", "click SellItemView/Content/BtnSell", "wait 2",
                    "show DialogView", "show " + WareCropList, "show HallInfoView/Content/UserInfo/Coin"));

                // Four corn offered, one less chosen: 3 x 30.
                Assert.Contains("SellItemView/Content/Cost/LabelValue text=\"90\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"出售成功,获得90阳光币。\"", output);
                // The other row keeps its 12, the same stack the market test sold from.
                Assert.Contains(WareCropList + "/0/Content/LabelCount text=\"12\"", output);
                // 4 - 3 leaves 1.
                Assert.Contains(WareCropList + "/1/Content/LabelCount text=\"1\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"5090\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(5090, me.Player.Coin);
                    // ItemFrom 1 ItemID 2 is the corn in the second row.
                    Assert.Equal(1, me.Items.Single(x => x.ItemFrom == 1 && x.ItemID == 2).ItemCount);
                }
            }
        }

        [Fact]
        public void SellAnAnimalFromTheWarehouse()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenWarehouse,
                    "click WarehouseView/Content/ToggleGroup/Toggle1", "wait 1", "click " + WareAnimalList + "/1/Content/BtnDetail", "wait 1",
                    "show DetailAnimalView", "click DetailAnimalView/Content/BtnClose", "wait 1",
                    "click " + WareAnimalList + "/1/Content/BtnSell", "wait 1", "show SellAnimalView", "click SellAnimalView/Content/BtnSell", "wait 2",
                    "show DialogView", "show " + WareAnimalList, "show HallInfoView/Content/UserInfo/Coin"));

                // The detail popup is opened and closed first; selling afterwards must still reach
                // the same row.
                Assert.Contains("DetailAnimalView/Content/LabelDes text=\"鹅，喂饱了可以出栏。\"", output);
                // A goose of full weight sells at the whole 60 a jin.
                Assert.Contains("SellAnimalView/Content/Cost/LabelValue text=\"360\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"出售成功,获得360阳光币。\"", output);
                // The transcript after the sale dialog holds only the list as it was refreshed.
                string after = output.Substring(output.IndexOf("> show DialogView"));
                Assert.Contains(WareAnimalList + "/0/Content/LabelName text=\"鸡\"", after);
                // The goose was the second and last row, so no row 1 remains.
                Assert.DoesNotContain(WareAnimalList + "/1", after);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"5360\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(5360, me.Player.Coin);
                    // Stock 12 is the goose.
                    Assert.DoesNotContain(me.Stocks, x => x.StockNo == 12);
                }
            }
        }

        [Fact]
        public void OpenARedPacketWithKeysAfterGivingTheRealName()
        {
            using (var session = new GameSession())
            {
                // Send starts the steps without waiting for a transcript, because the SMS code is
                // only known once the server has made it.
                session.Send(Steps(OpenWarehouse,
                    "click WarehouseView/Content/ToggleGroup/Toggle2", "wait 1", "click " + RedpacketList + "/0/Content/BtnUse", "wait 1",
                    "show DetailRedpacketView/Content/Root", "click DetailRedpacketView/Content/Root/BtnOpen", "wait 2", "show DialogView",
                    "click DialogView/Content/BtnGroup/BtnOk", "wait 2", "type " + Bind + "/EditTelephone 13800000000", "click " + Bind + "/BtnCode", "wait 2",
                    "show ToastView"));
                // WaitFor blocks until this line appears in the output; the test fails if it
                // returns false.
                Assert.True(session.WaitFor("ToastView/Content/Label text=\"发送成功等待接收手机验证码！\""));
                string code;
                lock (session.State)
                {
                    // The code is read from the player state under the lock, as the real-name form
                    // needs it.
                    code = Me(session).SmsCode;
                }
                // The rest of the flow: fill the form, bind, close it and open the same packet
                // again.
                string output = session.Play("type " + Bind + "/EditCode " + code, "type " + Bind + "/EditAccount farmer@example.com",
                    "type " + Bind + "/EditName 张三", "click " + Bind + "/BtnBind", "wait 2", "click RealConfirmView/Content/BtnClose", "wait 1",
                    "click DetailRedpacketView/Content/Root/BtnOpen", "wait 2", "show ToastView", "show " + RedpacketList);

                // Cost label: 3 copper keys held, 1 needed; it comes from the Send steps yet is
                // found in this output.
                Assert.Contains("DetailRedpacketView/Content/Root/LabelCostCount text=\"3/1\"", output);
                Assert.Contains("DetailRedpacketView/Content/Root/LabelOpenLimit text=\"今日开启0/3\"", output);
                // The first open is refused until the real-name info is given.
                Assert.Contains("DialogView/Content/LabelContent text=\"请先完善实名认证再开启红包！\"", output);
                Assert.Contains("ToastView/Content/Label text=\"打开1级红包成功，请在“兑换记录”中查看进度!\"", output);
                // Searched only after the last list shown, where the opened packet must be gone.
                Assert.DoesNotContain(RedpacketList + "/0", output.Substring(output.LastIndexOf("> show " + RedpacketList)));
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(1, me.Player.RedpacketOpenCount);
                    // ItemFrom 9 holds red packets; the only one is used up.
                    Assert.DoesNotContain(me.Items, x => x.ItemFrom == 9);
                    // One copper key spent: 3 - 1 = 2.
                    Assert.Equal(2, me.Items.Single(x => x.ItemFrom == 8 && x.ItemID == 1).ItemCount);
                    // The record of the opened packet keeps state 1 and the account typed into the
                    // form.
                    Assert.Contains(me.Treasures, x => x.TreasureID == 1 && x.RecordState == 1 && x.PayAccount == "farmer@example.com");
                }
            }
        }

        [Fact]
        public void SellAKey()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenWarehouse,
                    "click WarehouseView/Content/ToggleGroup/Toggle2", "wait 1", "click WarehouseView/Content/ViewRoot/ViewRedpacket/ToggleGroup/Toggle1", "wait 1",
                    "show " + KeyList, "click " + KeyList + "/0/Content/BtnSell", "wait 1", "click SellItemView/Content/Count/BtnDel",
                    "show SellItemView/Content", "click SellItemView/Content/BtnSell", "wait 2", "show DialogView", "show " + KeyList,
                    "show HallInfoView/Content/UserInfo/Coin"));

                // The second key row holds a single key before any sale.
                Assert.Contains(KeyList + "/1/Content/LabelCount text=\"1\"", output);
                Assert.Contains("SellItemView/Content/Item/LabelName text=\"名称：铜钥匙\"", output);
                // Copper keys start at 2; BtnDel lowers the count to 1, so one key sells for 200.
                Assert.Contains("SellItemView/Content/Cost/LabelValue text=\"200\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"出售成功,获得200阳光币。\"", output);
                // After the sale the copper key row shows the one left.
                Assert.Contains(KeyList + "/0/Content/LabelCount text=\"1\"", output.Substring(output.IndexOf("> show DialogView")));
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"5200\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(5200, me.Player.Coin);
                    // 2 held - 1 sold = 1.
                    Assert.Equal(1, me.Items.Single(x => x.ItemFrom == 8 && x.ItemID == 1).ItemCount);
                }
            }
        }

        [Fact]
        public void EquipAGloveCard()
        {
            using (var session = new GameSession())
            {
                // The glove tab lists the seeded cards the start fetched (card 1 in use); the User screen shows the glove in use.
                string output = session.Play(Steps(OpenWarehouse,
                    "click WarehouseView/Content/ViewRoot/ViewCrop/ToggleGroup/Toggle3", "wait 1", "show " + GloveList,
                    "press " + GloveList + "/1/Content/Bg 1", "click " + GloveList + "/1/Content/BtnUse", "wait 2", "show " + GloveList,
                    "click WarehouseView/Content/BtnClose", "wait 1", "click HallInfoView/Content/UserInfo/Head/IconMask/ImgIcon", "wait 2", "show UserView/Content"));

                // Guards the whole run, as an exception in the list refresh would surface in the
                // transcript.
                Assert.DoesNotContain("Exception", output);
                // Everything before the first press is the list as first drawn.
                string before = output.Substring(0, output.IndexOf("> press"));
                Assert.Contains(GloveList + "/0/Content/LabelName text=\"铁手套\"", before);
                Assert.Contains(GloveList + "/0/Content/BtnUsing", before);
                // The "[button]" marker means BtnUse is shown as a clickable button.
                Assert.Contains(GloveList + "/1/Content/BtnUse [button]", before);
                // The list shown again after the press and the use click, found by searching from
                // the press onward.
                string after = output.Substring(output.IndexOf("> show " + GloveList, output.IndexOf("> press")));
                Assert.Contains(GloveList + "/0/Content/BtnUse [button]", after);
                Assert.Contains(GloveList + "/1/Content/LabelName text=\"金手套\"", after);
                Assert.Contains(GloveList + "/1/Content/BtnUsing", after);
                // Only the last "show", on UserView, is searched for the glove node.
                Assert.Contains("UserView/Content/NodeGlove", output.Substring(output.LastIndexOf("> show")));
                lock (session.State)
                {
                    var me = Me(session);
                    // Used flips to 1 on the new card and 0 on the old, so only one card is in
                    // use.
                    Assert.Equal(1, me.Cards.Single(x => x.CardID == 2).Used);
                    Assert.Equal(0, me.Cards.Single(x => x.CardID == 1).Used);
                }
            }
        }

        [Fact]
        public void SwitchTheWatchdog()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenWarehouse,
                    "click WarehouseView/Content/ViewRoot/ViewCrop/ToggleGroup/Toggle2", "wait 1", "show " + DogList, "press " + DogList + "/2/Content/Bg 1",
                    "click " + DogList + "/2/Content/BtnUse", "wait 1", "show DialogView", "click DialogView/Content/BtnGroup/BtnOk", "wait 2", "show " + DogList));

                Assert.DoesNotContain("Exception", output);
                // The list as drawn before any press.
                string before = output.Substring(0, output.IndexOf("> press"));
                // Row 0 of the dog list is the dog food, row 1 the dog in use, row 2 the one
                // switched to.
                Assert.Contains(DogList + "/0/Content/LabelName text=\"狗粮\"", before);
                Assert.Contains(DogList + "/1/Content/BtnUsing", before);
                Assert.Contains(DogList + "/2/Content/LabelName text=\"藏獒\"", before);
                // A switch asks for confirmation first; only BtnOk applies it.
                Assert.Contains("DialogView/Content/LabelContent text=\"切换后狗将进入饥饿状态！\"", output);
                // The final list shown after the switch.
                string after = output.Substring(output.LastIndexOf("> show"));
                Assert.Contains(DogList + "/1/Content/BtnUse [button]", after);
                Assert.Contains(DogList + "/2/Content/BtnUsing", after);
                lock (session.State)
                {
                    var me = Me(session);
                    // Farm.Dog is 3 for the dog in row 2.
                    Assert.Equal(3, me.Farm.Dog);
                    // A switch leaves the new dog's fed time at or before now, which is the hungry
                    // state.
                    Assert.True(me.Farm.DogExpried <= System.DateTime.Now);
                }
            }
        }

        [Fact]
        public void FeedTheDogFromTheWarehouse()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenWarehouse,
                    "click WarehouseView/Content/ViewRoot/ViewCrop/ToggleGroup/Toggle2", "wait 1", "click " + DogList + "/0/Content/BtnUse", "wait 1",
                    "show ToastView", "wait 3", "click " + DogList + "/2/Content/BtnUse", "wait 1", "click DialogView/Content/BtnGroup/BtnOk", "wait 2",
                    "click " + DogList + "/0/Content/BtnUse", "wait 1", "show ToastView", "show " + DogList + "/0"));

                // The dog on duty is still fed; the mastiff switched in is hungry and eats three.
                Assert.Contains("ToastView/Content/Label text=\"您的狗已经吃饱了！\"", output);
                // The mastiff eats three rations, and the label count drops from 5 to 2.
                Assert.Contains("ToastView/Content/Label text=\"喂养成功！消耗3份狗粮藏獒开始工作。\"", output);
                // Only one feed succeeded, since the first click was refused for a full dog.
                Assert.Contains(DogList + "/0/Content/LabelCount text=\"2\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    // ItemFrom 10 ItemID 3 is dog food: 5 - 3 = 2.
                    Assert.Equal(2, me.Items.Single(x => x.ItemFrom == 10 && x.ItemID == 3).ItemCount);
                    // Feeding pushes the fed time past now.
                    Assert.True(me.Farm.DogExpried > System.DateTime.Now);
                }
            }
        }

        [Fact]
        public void ViewTheRedPacketExchangeProgress()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenWarehouse,
                    "click WarehouseView/Content/ToggleGroup/Toggle2", "wait 1", "click WarehouseView/Content/ViewRoot/ViewRedpacket/BtnExchangeRecord", "wait 2",
                    "show ExchangeRecordView"));

                // Newest first.
                Assert.Contains(RecordList + "/0/Content/LabelId text=\"订单号: 4002\"", output);
                // Record 4002 is level 2; the second row is an older record.
                Assert.Contains(RecordList + "/0/Content/LabelLevel text=\"2级\"", output);
                Assert.Contains(RecordList + "/1/Content/LabelMoney text=\"1元\"", output);
                // The empty marker only shows when there are no records; see the no-red-packet
                // test.
                Assert.DoesNotContain("ExchangeRecordView/Content/NodeEmpty", output);
            }
        }

        [Fact]
        public void BuyingWithTooFewCoinsSendsNothingAndOffersTheShop()
        {
            using (var session = new GameSession())
            {
                // Seeds of row 0 cost 10, so 9999 typed caps at 500 and spends every coin; the
                // later seed and produce buys then find no coins.
                string output = session.Play(Steps(OpenGoods,
                    "click " + SeedList + "/0/Content/BtnBuy", "wait 1", "type BuySeedView/Content/Count/LabelValue 9999", "show BuySeedView/Content/Count",
                    "click BuySeedView/Content/BtnBuy", "wait 2", "click DialogView/Content/BtnGroup/BtnOk", "wait 1",
                    "click " + SeedList + "/1/Content/BtnBuy", "wait 1", "click BuySeedView/Content/BtnBuy", "wait 1", "show DialogView",
                    "click DialogView/Content/BtnGroup/BtnOk", "wait 2", "show ShopView/Content/ViewRoot/ViewCoin/ScrollView/Viewport/Content/0",
                    "click ShopView/Content/BtnClose", "wait 2", "click GoodsView/Content/ViewRoot/ViewBuy/ToggleGroup/Toggle1", "wait 1",
                    "click GoodsView/Content/ViewRoot/ViewBuy/ScrollViewCrop/Viewport/Content/2/Content/BtnBuy", "wait 1", "click BuyCropView/Content/BtnBuy",
                    "wait 1", "show DialogView", "click DialogView/Content/BtnGroup/BtnOk", "wait 2", "show BuyCropView"));

                // More than the coins allow is cut to what they buy (5000 / 10); one more seed is not sent at all.
                Assert.Contains("BuySeedView/Content/Count/LabelValue input=\"500\"", output);
                // Split on the echoed command: part 0 is before any dialog was shown, parts 1 and
                // 2 follow the seed and the produce attempts.
                string[] dialogs = output.Split("> show DialogView");
                Assert.Contains("DialogView/Content/LabelContent text=\"阳光币不足！是否前往商城购买？\"", dialogs[1]);
                Assert.Contains("DialogView/Content/LabelContent text=\"阳光币不足！是否前往商城购买？\"", dialogs[2]);
                // OK on the low-coin dialog opens the shop's coin page.
                Assert.Contains("ShopView/Content/ViewRoot/ViewCoin/ScrollView/Viewport/Content/0", output);
                // Going to the shop puts the produce dialog away too.
                Assert.Contains("error: FrameworkEngine/UIRoot/BuyCropView is not active", output);
                // The output logs requests sent; neither the produce buy nor a further request may
                // appear.
                Assert.DoesNotContain("BuyCrop, data: {\"CropNo\":2", output);
                // Confirms the seed attempt was never sent either.
                Assert.DoesNotContain("BuyGains, data", output);
                lock (session.State)
                {
                    var me = Me(session);
                    // 500 x 10 = 5000, leaving nothing.
                    Assert.Equal(0, me.Player.Coin);
                    // 10 of row 0's seed held before, plus 500.
                    Assert.Equal(510, me.Items.Single(x => x.ItemFrom == 2 && x.ItemID == 1).ItemCount);
                    // The row 1 seed keeps its starting 6, as its buy was never sent.
                    Assert.Equal(6, me.Items.Single(x => x.ItemFrom == 2 && x.ItemID == 2).ItemCount);
                }
            }
        }

        [Fact]
        public void ARedPacketNeedsRoomUnderTheDailyCapAndEnoughKeys()
        {
            using (var session = new GameSession())
            {
                // The first Send only waits for the hall to show coins, so the guest exists before
                // its state is changed.
                session.Send("wait 5", "show HallInfoView/Content/UserInfo/Coin");
                Assert.True(session.WaitFor("HallInfoView/Content/UserInfo/Coin/TextValue"));
                lock (session.State)
                {
                    var me = Me(session);
                    me.Player.PlayerName = "张三";
                    me.Player.AlipayAccount = "farmer@example.com";
                    // Three opens today already, which is the daily cap the label shows as 3/3.
                    me.Player.RedpacketOpenCount = 3;
                    // The open count only applies while this day is today; the test later moves it
                    // back one day.
                    me.RedpacketOpenDay = System.DateTime.Today;
                }
                // In order: try the capped open, close it, sell all copper keys from the key tab,
                // and close the warehouse.
                session.Send("click HallInfoView/Content/BottomMenu/BtnHome", "wait 1", "click HallInfoView/Content/BottomMenu/BtnWareHouse", "wait 2",
                    "click WarehouseView/Content/ToggleGroup/Toggle2", "wait 1", "click " + RedpacketList + "/0/Content/BtnUse", "wait 1",
                    "show DetailRedpacketView/Content/Root/LabelOpenLimit", "click DetailRedpacketView/Content/Root/BtnOpen", "wait 1", "show ToastView",
                    "click DetailRedpacketView/Content/BtnClose", "click WarehouseView/Content/ViewRoot/ViewRedpacket/ToggleGroup/Toggle1", "wait 1",
                    "click " + KeyList + "/0/Content/BtnSell", "wait 1", "click SellItemView/Content/BtnSell", "wait 2", "click DialogView/Content/BtnGroup/BtnOk",
                    "click WarehouseView/Content/BtnClose", "wait 2", "show WarehouseView");
                // Waits for the echo of the last command, so every step has run before the date is
                // changed.
                Assert.True(session.WaitFor("> show WarehouseView"));
                lock (session.State)
                {
                    // The next day the count starts again.
                    Me(session).RedpacketOpenDay = System.DateTime.Today.AddDays(-1);
                }
                // The bottom menu is still unfolded.
                string output = session.Play("click HallInfoView/Content/BottomMenu/BtnWareHouse", "wait 2",
                    "click WarehouseView/Content/ViewRoot/ViewRedpacket/ToggleGroup/Toggle0", "wait 1", "click " + RedpacketList + "/0/Content/BtnUse", "wait 1",
                    "show DetailRedpacketView/Content/Root", "click DetailRedpacketView/Content/Root/BtnOpen", "wait 1", "show ToastView");

                // The cap reached: 3 of 3, and the open is refused.
                Assert.Contains("DetailRedpacketView/Content/Root/LabelOpenLimit text=\"今日开启3/3\"", output);
                Assert.Contains("ToastView/Content/Label text=\"已达到开启数量上限。\"", output);
                // After the day change the same label reads 0 of 3.
                Assert.Contains("DetailRedpacketView/Content/Root/LabelOpenLimit text=\"今日开启0/3\"", output);
                // With no copper key left the open button is off.
                Assert.Contains("DetailRedpacketView/Content/Root/LabelCostCount text=\"0/1\"", output);
                Assert.Contains("DetailRedpacketView/Content/Root/BtnOpen [button](disabled)", output);
                // No open request was sent at any point in the run.
                Assert.DoesNotContain("OpenTreasure", output);
                lock (session.State)
                {
                    var me = Me(session);
                    // The red packet is still held, as neither open went through.
                    Assert.Contains(me.Items, x => x.ItemFrom == 9 && x.ItemID == 1);
                    // The two seeded exchange records, with none added.
                    Assert.Equal(2, me.Treasures.Count);
                }
            }
        }

        [Fact]
        public void AFailedSmeltStillUsesTheOre()
        {
            using (var session = new GameSession())
            {
                // Set before any step runs; the first smelt then fails even at a shown 50%.
                session.State.SmeltOrePercent = 0;
                string output = session.Play(Steps(OpenGoods,
                    "click GoodsView/Content/ToggleGroup/Toggle2", "wait 1", "click GoodsView/Content/ViewRoot/ViewSmelt/ToggleGroup/Toggle1", "wait 1",
                    "click " + SmeltOre + "/BtnDel", "show " + SmeltOre + "/LabelPercent", "click " + SmeltOre + "/BtnSmelt", "wait 3", "show ToastView",
                    "show " + SmeltOre));

                // One ore after BtnDel gives 50%.
                Assert.Contains(SmeltOre + "/LabelPercent text=\"50%\"", output);
                Assert.Contains("ToastView/Content/Label text=\"熔炼失败！\"", output);
                // One ore left, and one is still set to be used.
                Assert.Contains(SmeltOre + "/ItemCommon/Label text=\"<color=#8aff00>1</color><color=#8aff00>/1</color>\"", output);
                Assert.Contains(SmeltOre + "/ItemUpgrade/Label text=\"<color=#fff600>3</color>\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    // The failed smelt used one of the two ores.
                    Assert.Equal(1, me.Items.Single(x => x.ItemFrom == 10 && x.ItemID == 4).ItemCount);
                    // The copper keys stay at their starting 3.
                    Assert.Equal(3, me.Items.Single(x => x.ItemFrom == 8 && x.ItemID == 1).ItemCount);
                }
            }
        }

        [Fact]
        public void AHungryDogNeedsItsWholeRationOfFood()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenWarehouse,
                    "click WarehouseView/Content/ViewRoot/ViewCrop/ToggleGroup/Toggle2", "wait 1",
                    "click " + DogList + "/2/Content/BtnUse", "wait 1", "click DialogView/Content/BtnGroup/BtnOk", "wait 2",
                    "click " + DogList + "/0/Content/BtnUse", "wait 3",
                    "click " + DogList + "/1/Content/BtnUse", "wait 1", "click DialogView/Content/BtnGroup/BtnOk", "wait 2",
                    "click " + DogList + "/2/Content/BtnUse", "wait 1", "click DialogView/Content/BtnGroup/BtnOk", "wait 2",
                    "click " + DogList + "/0/Content/BtnUse", "wait 1", "show ToastView", "show " + DogList + "/0"));

                // Five rations: the mastiff eats three, and after two switches is hungry again with two left.
                Assert.Contains("ToastView/Content/Label text=\"狗粮不足！喂养藏獒需要消耗3份狗粮！狗粮请从商店购买。\"", output);
                // Five rations less three for the first feed leaves 2.
                Assert.Contains(DogList + "/0/Content/LabelCount text=\"2\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(3, me.Farm.Dog);
                    Assert.Equal(2, me.Items.Single(x => x.ItemFrom == 10 && x.ItemID == 3).ItemCount);
                    // The last switch back to the mastiff left it hungry, and the failed feed did
                    // not change that.
                    Assert.True(me.Farm.DogExpried <= System.DateTime.Now);
                }
            }
        }

        [Fact]
        public void NoRedPacketOpenedShowsTheEmptyRecord()
        {
            using (var session = new GameSession())
            {
                session.Send("wait 5", "show HallInfoView/Content/UserInfo/Coin");
                Assert.True(session.WaitFor("HallInfoView/Content/UserInfo/Coin/TextValue"));
                lock (session.State)
                {
                    // Clears the seeded records before the warehouse is opened, so the popup loads
                    // an empty list.
                    Me(session).Treasures.Clear();
                }
                string output = session.Play("click HallInfoView/Content/BottomMenu/BtnHome", "wait 1", "click HallInfoView/Content/BottomMenu/BtnWareHouse",
                    "wait 2", "click WarehouseView/Content/ToggleGroup/Toggle2", "wait 1", "click WarehouseView/Content/ViewRoot/ViewRedpacket/BtnExchangeRecord",
                    "wait 2", "show ExchangeRecordView");

                // The empty node shows in place of the rows.
                Assert.Contains("ExchangeRecordView/Content/NodeEmpty", output);
                Assert.DoesNotContain(RecordList + "/0", output);
            }
        }

        [Fact]
        public void WarehouseSeedDetailAndOreLeadWhereTheySay()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenWarehouse,
                    "click WarehouseView/Content/ViewRoot/ViewCrop/ScrollViewSeed/Viewport/Content/1/Content/BtnDetail", "wait 1", "show DetailSeedView",
                    "click DetailSeedView/Content/BtnClose", "wait 1", "click WarehouseView/Content/ToggleGroup/Toggle3", "wait 1",
                    "show WarehouseView/Content/ViewRoot/ViewTool", "click WarehouseView/Content/ViewRoot/ViewTool/ScrollViewOre/Viewport/Content/0/Content/BtnUse",
                    "wait 2", "show WarehouseView", "show " + SmeltOre));

                // The seed detail popup shows its growth time of 120 and wealth of 30.
                Assert.Contains("DetailSeedView/Content/Time/LabelValue text=\"120\"", output);
                Assert.Contains("DetailSeedView/Content/Wealth/LabelValue text=\"30\"", output);
                // The ore row in the tool tab holds the 2 ores the smelt tests use.
                Assert.Contains("WarehouseView/Content/ViewRoot/ViewTool/ScrollViewOre/Viewport/Content/0/Content/LabelCount text=\"2\"", output);
                // Using an ore closes the warehouse...
                Assert.Contains("error: FrameworkEngine/UIRoot/WarehouseView is not active", output);
                // ...and opens the market on the ore smelt row, whose smelt button is live.
                Assert.Contains(SmeltOre + "/BtnSmelt [button]", output);
            }
        }

        [Fact]
        public void TheRanchOpensTheWarehouseOnItsAnimals()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", "click HallView/Map/Content/BtnPasture", "wait 3", "click RanchView/Content/BtnWarehouse", "wait 2",
                    "show " + WareAnimalList);

                Assert.Contains(WareAnimalList + "/0/Content/LabelName text=\"鸡\"", output);
                // The second row is the 6-jin goose sold in the warehouse sale test.
                Assert.Contains(WareAnimalList + "/1/Content/LabelWeight text=\"6斤\"", output);
            }
        }

        [Fact]
        public void AHungryDogOnTheFarmLeadsToTheWarehouseDogsToFeedIt()
        {
            using (var session = new GameSession())
            {
                // Set on the state before the steps run.
                session.State.NewGuestIsNew = false;
                string output = session.Play(Steps(OpenWarehouse,
                    "click WarehouseView/Content/ViewRoot/ViewCrop/ToggleGroup/Toggle2", "wait 1", "click " + DogList + "/2/Content/BtnUse", "wait 1",
                    "click DialogView/Content/BtnGroup/BtnOk", "wait 2", "click WarehouseView/Content/BtnClose", "wait 2",
                    "click HallView/Map/Content/BtnFarm", "wait 3", "click FarmView/Content/Menu/BtnSteal", "wait 2", "click StealView/Content/ToggleSteal",
                    "wait 1", "show DialogView",
                    "click DialogView/Content/BtnGroup/BtnCancel", "wait 2", "show " + DogList, "click " + DogList + "/0/Content/BtnUse", "wait 1",
                    "show ToastView"));

                // Turning on the steal toggle with a hungry dog asks first; Cancel then leads on
                // to the dog list.
                Assert.Contains("DialogView/Content/LabelContent text=\"您的狗处于饥饿状态，是否继续开启偷菜功能？\"", output);
                // The last dog list shown, which the Cancel opened with the mastiff still in use.
                string dogs = output.Substring(output.LastIndexOf("> show " + DogList));
                Assert.Contains(DogList + "/2/Content/BtnUsing", dogs);
                Assert.Contains("ToastView/Content/Label text=\"喂养成功！消耗3份狗粮藏獒开始工作。\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    // 5 rations less the 3 eaten by the mastiff.
                    Assert.Equal(2, me.Items.Single(x => x.ItemFrom == 10 && x.ItemID == 3).ItemCount);
                }
            }
        }
    }
}
