/*
 * Central table of route paths. Each path starts with a slash, carries no host, and is grouped by
 * its first segment: Player, Farm, Ranch, Fight, FightMatch, Contest, Shop, Mail, PlayerBag,
 * WatchDog, Quest, Treasure, GameTop, Auction, ItemCard, Adventure, AdventureSingle and others.
 * The fields are public static rather than const, so they are read at runtime, can be reassigned
 * by any code, and can change without callers being recompiled. Some field names differ from their
 * paths, so search by path text when tracing a route.
 */
namespace Game.Common
{
    /// <summary>
    /// Only static fields; an instance carries nothing.
    /// </summary>
    public class FarmUrl
    {
        //登录
        public static string Login = "/Player/Login";
        //登出
        public static string Logout = "/Player/Logout";
        //玩家信息
        public static string GetPlayer = "/Player/GetMyInfo";
        //请求充值记录
        public static string GetRecharge = "/Player/GetRecharge";

        //jssdk
        public static string JsSdkSign = "/Player/JSSDK";

        //买种子
        public static string BuyCrop = "/Farm/BuyCrop";
        //买道具
        public static string BuyGains = "/Farm/BuyGains";
        //卖果实
        public static string SellGains = "/Farm/SellGains";
        //解锁农田
        public static string UnlockFarmLand = "/Farm/UnlockFarmland";
        //种植
        public static string Plant = "/Farm/Plant";
        //一键种植
        public static string OnePlant = "/Farm/OnePlant";
        //收获
        public static string Gain = "/Farm/Gain";
        //一键收获
        public static string OneGain = "/Farm/OneGain";
        //拉取农场数据
        public static string GetFarm = "/Farm/GetFarm";
        //拉取农场可偷可放狗接口
        public static string SetFarmSteal = "/Farm/SetFarmSteal";
        //偷菜
        public static string Steal = "/Farm/Steal";
        //可偷玩家列表接口
        public static string ListStealable = "/Farm/ListStealable";
        //下一个可偷玩家接口
        public static string NextStealable = "/Farm/NextStealable";
        //偷取日志接口
        public static string ListStealLog = "/Farm/ListStealLog";

        //买动物
        public static string BuyAnimal = "/Ranch/BuyAnimal";
        //卖动物
        public static string SellAnimal = "/Ranch/SellAnimal";
        //喂食
        public static string Feed = "/Ranch/Feed";
        //收回牧场
        public static string InBag = "/Ranch/InBag";
        //拉取牧场
        public static string GetRanch = "/Ranch/GetRanch";
        /// <summary>
        /// Path under /Ranch whose last segment matches the field name.
        /// </summary>
        public static string AnimalConfig = "/Ranch/AnimalConfig";
        /// <summary>
        /// Same /Ranch prefix; the last segment matches the field name.
        /// </summary>
        public static string SetAnimalConfig = "/Ranch/SetAnimalConfig";

        //牧场饲料内存转币
        public static string SellFeedStorage = "/Ranch/SellFeedStorage";
        //生出催化剂
        public static string Catalytic = "/Ranch/Catalytic";
        //搜索比赛
        public static string GetFight = "/Fight/GetFight";
        //比赛列表
        public static string GetFightList = "/Fight/GetFightList";
        //房面型
        public static string GetMyFights = "/Fight/GetMyFights";
        //关注型
        public static string GetMyFollowFights = "/Fight/GetMyFollowFights";
        //对比赛的比赛规模下注
        public static string SlotCoin = "/Fight/SlotCoin";

        //报名比赛api
        public static string JoinFight = "/FightMatch/JoinFight";
        //取消比赛报名api
        public static string CancelFight = "/FightMatch/CancelFight";

        //报名比赛api
        public static string JoinContest = "/Contest/JoinContest";
        //取消比赛报名api
        public static string CancelContest = "/Contest/CancelContest";
        //获取比赛状态
        public static string GetState = "/Contest/GetState";
        //当前进行中的比赛对应的大赛id
        public static string GetMyContest = "/Contest/GetMyContest";
        //此ID集合对应的比赛进度
        public static string GetContestList = "/Contest/GetContestList";

        //请求商人信息
        public static string BusinessmanInfo = "/Shop/BusinessmanInfo";
        //请求购买商品
        public static string BusinessmanBuy = "/Shop/BusinessmanBuy";

        //请求当前玩家可领取邮件
        public static string GetMyMails = "/Mail/GetMyMails";
        //这是个邮件领取的接口
        public static string GainMailItems = "/Mail/GainMailItems";
        //阅读指定邮件
        public static string ReadMail = "/Mail/ReadMail";
        //删除指定邮件
        public static string DeleteMail = "/Mail/DeleteMail";

        //请求背包
        public static string ShowMyBag = "/PlayerBag/ShowMyBag";

        //买忠狗
        public static string BuyDog = "/WatchDog/BuyDog";
        //喂食
        public static string FeedDog = "/WatchDog/FeedDog";
        //替换忠狗
        public static string ChangeDog = "/Farm/ChangeDog";
        //BuyDogFood
        public static string BuyDogFood = "/WatchDog/BuyDogFood";

        //买币
        public static string BuyCoin = "/Shop/BuyCoin";
        /// <summary>
        /// This and the next three fields all sit under /Shop, next to BuyCoin.
        /// </summary>
        public static string BuyProduct = "/Shop/BuyProduct";
        public static string CreateGoldTrade = "/Shop/CreateGoldTrade";
        /// <summary>
        /// Under /Shop, whereas GetRecharge lives under /Player.
        /// </summary>
        public static string UseRecharge = "/Shop/UseRecharge";
        /// <summary>
        /// Same /Shop prefix; the last segment matches the field name.
        /// </summary>
        public static string GetGoldTrade = "/Shop/GetGoldTrade";

        //创建任务
        public static string TaskDaily = "/Quest/TaskDaily";
        //交付任务
        public static string DeliverTaskDaily = "/Quest/DeliverTaskDaily";

        //完成任务接口
        public static string CompleteQuest = "/Quest/CompleteQuest";

        //获取普通成就列表
        public static string ListNormalAchieve = "/Quest/ListNormalAchieve";

        //请求已签到信息
        public static string PlayerSignInfo = "/Quest/PlayerSignInfo";
        //签到
        public static string SignIn = "/Quest/SignIn";
        //付费签到
        public static string PaySignIn = "/Quest/PaySignIn";
        //获取VIP成就列表
        public static string ListVipAchieve = "/Quest/ListVipAchieve";
        /// <summary>
        /// Daily-task route under /Quest, alongside TaskDaily and DeliverTaskDaily.
        /// </summary>
        public static string ReciveTaskDaily = "/Quest/ReciveTaskDaily";
        /// <summary>
        /// Same /Quest prefix as the other daily-task routes.
        /// </summary>
        public static string CompleteTaskDaily = "/Quest/CompleteTaskDaily";
        //获取分享成就
        public static string ListShareAchieve = "/Quest/ListShareAchieve";
        //获取宝箱成就
        public static string ListTreasureAchieve = "/Quest/ListTreasureAchieve";
        //领取成就宝箱
        public static string ReceiveTreasure = "/Treasure/ReceiveTreasure";

        //领取当前排行榜
        public static string GetLevelTop = "/GameTop/GetLevelTop";
        /// <summary>
        /// Ranking routes share the /GameTop prefix with GetLevelTop.
        /// </summary>
        public static string GetCoinTop = "/GameTop/GetCoinTop";
        public static string GetFightCoinTop = "/GameTop/GetFightCoinTop";
        /// <summary>
        /// The last segment repeats the field name exactly.
        /// </summary>
        public static string GetAdventureSingleCoinTop = "/GameTop/GetAdventureSingleCoinTop";
        //领取昨日榜单奖励
        public static string ReceiveTopAward = "/GameTop/ReceiveTopAward";
       
        //提货券获得方式
        public static string GetTreasureSort = "/GameParameter/GetTreasureSort";
        /// <summary>
        /// Under /PlayerBag, the same prefix as ShowMyBag.
        /// </summary>
        public static string SellItem = "/PlayerBag/SellItem";

        //编辑留言板
        public static string SetIntro = "/Player/SetIntro";

        //获取公告
        public static string GetEvents = "/GameEvent/GetEvents";

        //绑定手机
        public static string BeginBindMobile = "/Player/BeginBindMobile";
        /// <summary>
        /// Same /Player prefix as BeginBindMobile.
        /// </summary>
        public static string EndBindMobile = "/Player/EndBindMobile";

        /// <summary>
        /// Auction fields carry an Auction prefix that the path replaces with the /Auction/
        /// segment.
        /// </summary>
        public static string GetAuctioning = "/Auction/GetAuctioning";
        public static string GetMyAuctioning = "/Auction/GetMyAuctioning";
        /// <summary>
        /// Maps to /Auction/AddItem; the Auction in the field name becomes the path prefix.
        /// </summary>
        public static string AuctionAddItem = "/Auction/AddItem";
        /// <summary>
        /// Maps to /Auction/AddAnimal.
        /// </summary>
        public static string AuctionAddAnimal = "/Auction/AddAnimal";
        /// <summary>
        /// Maps to /Auction/Remove.
        /// </summary>
        public static string AuctionRemove = "/Auction/Remove";
        /// <summary>
        /// Maps to /Auction/Buy.
        /// </summary>
        public static string AuctionBuy = "/Auction/Buy";
        /// <summary>
        /// The trailing 50 belongs to the route text itself.
        /// </summary>
        public static string AuctionGetMyLastSell50 = "/Auction/GetMyLastSell50";

        //买活动卡片
        public static string BuyItemCard = "/ItemCard/Buy";
        //使用活动卡片
        public static string UseItemCard = "/ItemCard/Used";
        //活动卡片列表
        public static string GetMyCards = "/ItemCard/GetMyCards";
        //确认领取卡片当前物品
        public static string ItemCardPick = "/PlayerItemCard/Pick";

        /// <summary>
        /// Treasure routes; field names match the last segment under /Treasure.
        /// </summary>
        public static string OpenTreasure = "/Treasure/OpenTreasure";
        public static string GetOpenedCount = "/Treasure/GetOpenedCount";
        public static string SwapKeys = "/Treasure/SwapKeys";
        /// <summary>
        /// A separate route from SwapKeys, both under /Treasure.
        /// </summary>
        public static string SwapOreKeys = "/Treasure/SwapOreKeys";
        public static string SellKey = "/Treasure/SellKey";
        /// <summary>
        /// Field name carries the Treasure prefix; the path is /Treasure/GetMyList.
        /// </summary>
        public static string TreasureGetMyList = "/Treasure/GetMyList"; 
        /// <summary>
        /// Points at /RealProduct/GetMyList, the same prefix as RealProductBuy, not /Treasure.
        /// </summary>
        public static string ReadProductGetMyList = "/RealProduct/GetMyList";
        /// <summary>
        /// Maps to /RealProduct/Buy.
        /// </summary>
        public static string RealProductBuy = "/RealProduct/Buy";

        /// <summary>
        /// Maps to /Feedback/Commit.
        /// </summary>
        public static string FeedbackCommit = "/Feedback/Commit";
        /// <summary>
        /// Path order is /Junk/Sell, noun first, unlike the field name.
        /// </summary>
        public static string SellJunk = "/Junk/Sell";
        /// <summary>
        /// Under /Mail with the other mail routes.
        /// </summary>
        public static string GetNewMails = "/Mail/GetNewMails";
        /// <summary>
        /// Maps to /Bulletin/GetBulletin.
        /// </summary>
        public static string GetBulletin = "/Bulletin/GetBulletin";
        /// <summary>
        /// Under /Shop despite sitting apart from the other shop fields.
        /// </summary>
        public static string GetAdvertising = "/Shop/GetAdvertising";



        //新冒险大厅
        public static string AdventureRoomList = "/Adventure/RoomList";
        /// <summary>
        /// Multiplayer adventure fields drop their Adventure prefix in favour of the /Adventure/
        /// segment; many action names recur under /AdventureSingle/, so pick the field from the
        /// right group.
        /// </summary>
        public static string AdventureMapList = "/Adventure/MapList";
        /// <summary>
        /// Maps to /Adventure/CreateRoom.
        /// </summary>
        public static string AdventureCreateRoom = "/Adventure/CreateRoom";
        /// <summary>
        /// Maps to /Adventure/JoinRoom; the /AdventureSingle group has no JoinRoom route.
        /// </summary>
        public static string AdventureJoinRoom = "/Adventure/JoinRoom";
        //英雄模型
        public static string AdventureSetModel = "/Adventure/SetModel";
        /// <summary>
        /// Maps to /Adventure/ExitRoom.
        /// </summary>
        public static string AdventureExitRoom = "/Adventure/ExitRoom";
        /// <summary>
        /// Maps to /Adventure/ReadyPlayer; the single-player group has no matching field.
        /// </summary>
        public static string AdventureReadyPlayer = "/Adventure/ReadyPlayer";
        /// <summary>
        /// Maps to /Adventure/StartGame.
        /// </summary>
        public static string AdventureStartGame = "/Adventure/StartGame";
        //冒险房间信息
        public static string AdventureRoomInfo = "/Adventure/RoomInfo";
        //进行一次
        public static string AdventureRunStep = "/Adventure/RunStep";
        //取消自动
        public static string AdventureCancelAuto = "/Adventure/CancelAuto";
        //玩家重新连接
        public static string AdventureConnectionPlayer = "/Adventure/ConnectionPlayer";
        //点击离开游戏
        public static string AdventureLeaveGame = "/Adventure/LeaveGame";
        //获得玩家
        public static string AdventurePlayerGame = "/Adventure/PlayerGame";
        //获得下1步/监听
        public static string AdventureNextStep = "/Adventure/NextStep";
        //击杀玩家矿洞
        public static string AdventureMining = "/Adventure/Mining";

        //单机
        public static string AdventureSingleMapList = "/AdventureSingle/MapList";
        /// <summary>
        /// Single-player fields map to the /AdventureSingle/ prefix and reuse multiplayer action
        /// names.
        /// </summary>
        public static string AdventureSingleCreateRoom = "/AdventureSingle/CreateRoom";
        /// <summary>
        /// Maps to /AdventureSingle/ExitRoom.
        /// </summary>
        public static string AdventureSingleExitRoom = "/AdventureSingle/ExitRoom";
        /// <summary>
        /// Maps to /AdventureSingle/StartGame.
        /// </summary>
        public static string AdventureSingleStartGame = "/AdventureSingle/StartGame";
        /// <summary>
        /// Maps to /AdventureSingle/RoomInfo.
        /// </summary>
        public static string AdventureSingleRoomInfo = "/AdventureSingle/RoomInfo";
        /// <summary>
        /// Maps to /AdventureSingle/RunStep.
        /// </summary>
        public static string AdventureSingleRunStep = "/AdventureSingle/RunStep";
        /// <summary>
        /// Maps to /AdventureSingle/LeaveGame.
        /// </summary>
        public static string AdventureSingleLeaveGame = "/AdventureSingle/LeaveGame";
        /// <summary>
        /// Maps to /AdventureSingle/PlayerGame.
        /// </summary>
        public static string AdventureSinglePlayerGame = "/AdventureSingle/PlayerGame";
        //心跳包
        public static string AdventureSingleHeartbeat = "/AdventureSingle/Heartbeat";

    }
}
