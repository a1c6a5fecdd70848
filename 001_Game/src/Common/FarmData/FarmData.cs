using System;
using System.Collections.Generic;
using LitJson;
using Game.Common.FarmConfigData;

namespace Game.Common.FarmData
{
    // 响应数据基类
    public class BaseResp
    {
        /// <summary>
        /// Responses are mapped by LitJson field name, so renaming any public field here silently
        /// drops that value from the parsed reply.
        /// </summary>
        public int ErrorCode;
        public string Error;
    }

    public class LoginReq
    {
        public int PlayerID;        // ID
        public string PlatformArgs;        // 参数
        public string Platform;        // 平台: mobile、wechat
        public string Mobile;        // 手机号
        public string DeviceModel;        // pc/1136/1334/1920
        public string DeviceID;        // android/1136/1334/1920/2436
        public string ChannelCode;        // 推广码
        /// <summary>
        /// Referee is only used when ChannelCode is empty, so a non-empty ChannelCode takes
        /// precedence over it.
        /// </summary>
        public int Referee;        // 推广人ID，当Login时ChannelCode为空，才取此值
    }

    public class LoginResp : BaseResp
    {
        public string SessionID;        // 会话ID
        public int PlayerID;        // 玩家ID
        public string AccessToken;        // 访问Token
        public bool IsNew;        // 是否新玩家
    }

    public class LogoutReq
    {
    }

    public class LogoutResp : BaseResp
    {
        //logout: 退出登录
    }

    public class GetJsSdkSignReq
    {
        public string Url;        // 当前页面URL
    }

    public class GetJsSdkSignResp : BaseResp
    {
        public string WechatPulbicId;        // 微信公众ID
        public string Timestamp;        // 时间截
        public string NonceStr;        // 字符串
        public string Signature;        // 签名
    }

    public class GetPlayerInfoReq
    {
    }

    public class GetPlayerInfoResp : BaseResp
    {
        /// <summary>
        /// Player is filled by JSON mapping; if the reply has no Player object it stays null.
        /// </summary>
        public Player Player;
    }

    public class GetRechargeReq
    {
    }

    public class GetRechargeResp : BaseResp
    {
        public int Money;
    }

    /// <summary>
    /// 玩家信息
    /// </summary>
    public class Player
    {
        public int PlayerID;        // ID
        public string NickName;        // 昵称
        public int Gender;        // 性别：0: 未知，1: 男，2: 女
        public string Avatar;        // 头像
        public string Mobile;        // 手机号
        public int Exp;        // 经验值
        public int VIPExp;        // vip经验值
        public int Level;        // 等级
        public int VipLevel;        // Vip等级
        public int Coin;        // 金币
        public int WinGains;        // 胜利收益，可以兑换金币
        public int Gold;        // 钻石数
        public string ChannelCode;        // 渠道码
        public int Robot;        // 是否为机器人
        public int LoginCount;        // 登录次数
        public string LastLoginIP;        // 最后登录IP
        public string DeviceModel;        // pc/android/1136/1334/1920
        public string DeviceID;        // ios/android/1#/2#/3#
        /// <summary>
        /// LastLoginTime is a DateTime, but CreateTime below is kept as a raw string, so the two
        /// are parsed and compared differently.
        /// </summary>
        public DateTime LastLoginTime;        // 最后登录时间
        public int TotalRecharge;        // 总充值
        public string CreateIP;        // 创建IP
        public string CreateTime;        // 创建时间
        public string Intro;        // 简介
        public int Referee;        // 推荐人ID
        public int PlayerTime;        // 玩家游戏时间
        public string PlayerName;        // 玩家姓名
        public string AlipayAccount;        // 支付宝账户
        public int BanLogin;        // 是否被禁止登陆
        public int ShareSuccessed;        // 转发成功次数
        /// <summary>
        /// TreasureSum is a tri-state flag, not a count: 0 means the reward cannot be claimed yet,
        /// 1 means it can be claimed, and 2 means it has already been claimed.
        /// </summary>
        public int TreasureSum;        // 挖宝次数达成状态（0：不可以领取，1：可以领取，2：已经领取）

        public int RedpacketOpenCount;        // 红包打开次数
        public int RechargeMoney;
        /// <summary>
        /// This field is initialised to false; if the reply omits it, it keeps that default.
        /// </summary>
        public bool RechargeMoneyGet = false;
    }

    /// <summary>
    /// 购买农作物
    /// </summary>
    public class BuyCropReq
    {
        public int CropNo;        // 农作物ID
        public int Count;        // 数量
    }

    public class BuyCropResp : BaseResp
    {
        public int Balance;        // 余额，剩余金币数
    }

    /// <summary>
    /// buy gains: 购买道具
    /// </summary>
    public class BuyGainsReq
    {
        public int ItemID;        // 道具ID
        public int ItemCount;        // 道具数量
    }

    public class BuyGainsResp : BaseResp
    {
        public int Coin;        // 扣减的金币数量
        public int Balance;        // 余额
    }

    /// <summary>
    /// 出售道具
    /// </summary>
    public class SellGainsReq
    {
        public int ItemID;        // 道具ID
        public int ItemCount;        // 道具数量
    }

    public class SellGainsResp : BaseResp
    {
        public int Coin;        // 扣减的金币数量
        public int Balance;        // 余额
    }

    /// <summary>
    /// 解锁农场
    /// </summary>
    public class UnlockFarmlandReq
    {
        public int LandNo;        // 农地No
    }

    public class UnlockFarmlandResp : BaseResp
    {
    }

    /// <summary>
    /// 播种
    /// </summary>
    public class PlantReq
    {
        public int CropNo;        // 农作物No
        public int LandNo;        // 农地No
    }

    /// <summary>
    /// PlantResp does not derive from BaseResp but declares ErrorCode and Error itself, so code
    /// that handles BaseResp cannot accept this type.
    /// </summary>
    public class PlantResp
    {
        public int ErrorCode;
        public string Error;
        public FarmLand Farmland;
    }

    /// <summary>
    /// 农场土地信息
    /// </summary>
    public class FarmLand
    {
        public int PlayerID;        // 玩家ID
        public int LandNo;        // 土地号
        public int CropNo;        // 农作物号
        public DateTime StartTime;        // 开始时间
        public DateTime EndTime;        // 结束时间
        public int Rate;        // 收益率
        public int Gains;        // 生产收益
        public int Stolen;        // 已被偷数量
        /// <summary>
        /// Stolen is a quantity that has been taken, while Stole is a yes/no flag; they are
        /// separate fields with separate meanings.
        /// </summary>
        public bool Stole;        // 是否已偷
    }

    /// <summary>
    /// 一键播种
    /// </summary>
    public class OnePlantReq
    {
        public int CropNo;        // 作物ID
        /// <summary>
        /// Land numbers are sent as one comma-separated string, for example "1,2,5", not as a list.
        /// </summary>
        public string LandNos;        // 土地ID列表：逗号分隔
    }

    public class OnePlantResp : BaseResp
    {
        public List<FarmLand> Farmlands;
    }

    /// <summary>
    /// 收获
    /// </summary>
    public class GainReq
    {
        public int LandNo;        // 农地No
    }

    public class GainResp : BaseResp
    {
        public int CropNo;        // 农作物编号
        public int Gains;        // 收获数量
        public int Stolen;        // 被偷
        public int Exp;        // 经验
        public int Level;        // 等级
        public List<Item> Drops;        // 道具掉落
    }

    /// <summary>
    /// 一键收获
    /// </summary>
    public class OneGainReq
    {
        /// <summary>
        /// Same format as OnePlantReq.LandNos: land numbers joined by commas.
        /// </summary>
        public string LandNos;        // 农地编号，逗号分隔
    }

    public class OneGainResp : BaseResp
    {
        public List<OneGain> OneGains;        // 一键收益
        public int Gains;        // 总数量
        public int Stolen;        // 被偷数量
        public int Exp;        // 经验
        public int WinGains;        // 奖券
        public int Level;        // 等级
        public List<Item> Drops;        // 道具掉落
    }

    /// <summary>
    /// 单块地的一键收益
    /// </summary>
    public class OneGain
    {
        public int LandNo;        // 土地编号
        public int CropNo;        // 农作物编号
        public int Gains;        // 收获数量
        public int Exp;        // 经验
    }

    /// <summary>
    /// 获取我的农场信息
    /// </summary>
    public class GetFarmReq
    {
        public int PlayerID;        // 玩家Id
    }

    public class GetFarmResp : BaseResp
    {
        public Farm Farm;        // 农场信息
        public List<FarmLand> Farmlands;        // 农场土地信息
        public Player Player;
    }

    /// <summary>
    /// 农场信息
    /// </summary>
    public class Farm
    {
        public int PlayerID;        // ID
        /// <summary>
        /// A Dog value of 0 means there is no dog, so DogExpried is only meaningful when Dog is
        /// non-zero.
        /// </summary>
        public int Dog;        // 狗ID，0表示没有狗
        public DateTime DogExpried;        // 狗过期时间
        /// <summary>
        /// Steal takes only 0, 1 or 2; StealFixedTime marks when a state of 1 or 2 expires.
        /// </summary>
        public int Steal;        // 防偷状态：0 可偷，1 防止所有偷，2 防止指定玩家偷
        public DateTime StealFixedTime;        // 防偷状态过期时间
    }

    /// <summary>
    /// 设置防偷状态
    /// </summary>
    public class SetFarmStealReq
    {
        public int Steal;        // 防偷状态：0 可偷，1 防止所有偷，2 防止指定玩家偷
    }

    public class SetFarmStealResp : BaseResp
    {
        public Farm Farm;        // 农场信息
    }

    /// <summary>
    /// 偷菜请求
    /// </summary>
    public class StealReq
    {
        public int PlayerID;        // 玩家ID
        public int LandNo;        // 要偷取的土地号
    }

    public class StealResp : BaseResp
    {
        public int Fines;        // 罚款
        public int Balance;        // 余额，剩余金币数
        public int CropNo;        // 被偷菜值
        public int Stolen;        // 被偷菜数量
        public Player Player;        // 偷菜的人
    }

    /// <summary>
    /// 获取可偷菜好友列表
    /// </summary>
    public class ListStealableReq
    {
        public int PageNo;        // 页码
        public int PageSize;        // 页大小
    }

    public class ListStealableResp : BaseResp
    {
        public List<StealableItem> List;        // 玩家列表
    }

    /// <summary>
    /// 可偷菜玩家
    /// </summary>
    public class StealableItem
    {
        public int PlayerID;        // 玩家ID
        public int CropNo;        // 成熟的农作物编号
        public string NickName;        // 昵称
        public int Level;        // 等级
    }

    /// <summary>
    /// 获取下一个可偷菜对象
    /// </summary>
    public class NextStealableReq
    {
        public int PlayerID;        // 玩家ID
    }

    public class NextStealableResp : BaseResp
    {
        public List<StealableItem> List;        // 好友列表
        public Farm Farm;        // 农场信息
        public List<FarmLand> FarmLands;        // 农地信息
        public Player Player;        // 玩家信息
    }

    /// <summary>
    /// 获取偷菜记录
    /// </summary>
    public class ListStealLogReq
    {
        public int PageNo;        // 页码
        public int PageSize;        // 页大小
    }

    public class ListStealLogResp : BaseResp
    {
        public List<LogStealCrop> List;        // 偷菜记录列表
    }

    /// <summary>
    /// 偷菜记录
    /// </summary>
    public class LogStealCrop
    {
        public int LogID;        // 日志ID
        public int ThiefID;        // 偷菜人ID
        public int PlayerID;        // 玩家ID
        public int CropNo;        // 农作物编号
        public int CropCount;        // 本次偷菜数量
        public int Remain;        // 剩余最近数量
        public string Description;        // 重要信息描述
        public string ThiefName;        // 偷菜者昵称
        public DateTime LogTime;        // 日志时间
        public DateTime LogDate;        // 日志日期
        public int PlantID;        // 种植ID
        public int CropSum;        // 作物的总产量
    }

    /// <summary>
    /// 购买畜禽
    /// </summary>
    public class BuyAnimalReq
    {
        public int AnimalNo;        // 畜禽编号
        /// <summary>
        /// Passing 0 for Weight asks the server to pick a random weight from 0 up to the maximum.
        /// </summary>
        public int Weight;        // 体重：0 为随机体重，0到max
    }

    public class BuyAnimalResp : BaseResp
    {
        public LiveStock Stock;        // 畜禽库存
    }

    /// <summary>
    /// 牧场畜牧库存
    /// </summary>
    public class LiveStock
    {
        public int PlayerID;        // 玩家ID
        public int StockNo;        // 库存单号
        public DateTime StartTime;        // 起始时间
        public DateTime EndTime;        // 结束时间
        public int AnimalNo;        // 动物编号
        public int MinWeight;        // 体重下限
        public int MaxWeight;        // 体重上限
        public int Weight;        // 体重
        public DateTime LastEatTime;        // 上次喂养时间
        public int AnimalState;        // 动物状态
        /// <summary>
        /// FightID has three meanings: 0 means not in any fight, a value above 0 is the arena it
        /// has entered, and -1 means a temporary swap within the arena.
        /// </summary>
        public int FightID;        // 出战单号，0：表示未投入战斗；大于0表示进入某斗兽场；-1：斗兽场临时交换
        public DateTime NextEatTime;        //下次喂食时间
        public bool IsChoosed;
        public int FeedWeight;        //饲养物重量
        public int NowWeight;        //当前重量
    }

    /// <summary>
    /// 出售畜禽
    /// </summary>
    public class SellAnimalReq
    {
        public int StockNo;        // 畜禽单号
    }

    public class SellAnimalResp : BaseResp
    {
        public int Coin;        // 入账的金币数量
        public int Balance;        // 余额
    }

//请求喂养
    public class FeedReq
    {
        public int StockNo;        // 畜禽单号
        public int CropNo;        // 喂养物编号
        public int Count;        // 数量
        public int IsLucky;        // 是否使用了幸运饲料：0 否，1 是
    }

    public class FeedResp : BaseResp
    {
        public LiveStock Stock;        // 畜禽库存
    }

    /// <summary>
    /// 放入畜禽仓库
    /// </summary>
    public class InBagReq
    {
        public int StockNo;        // 畜禽单号
    }

    public class InBagResp : BaseResp
    {
        public LiveStock Stock;        // 畜禽库存
        public List<Item> Drops;        // 道具掉落
    }

    /// <summary>
    /// 获取畜牧列表
    /// </summary>
    public class GetRanchReq
    {
    }

    public class GetRanchResp : BaseResp
    {
        public List<LiveStock> Stocks;        // 畜禽库存列表
    }

    /// <summary>
    /// 出售畜禽饲料库存
    /// </summary>
    public class SellFeedStorageReq : BaseReq
    {
        /// <summary>
        /// This class derives from BaseReq and overrides GetResp to parse the reply into its own
        /// response type; most other requests here do not.
        /// </summary>
        public int Storage;        // 库存数
        /// <summary>
        /// The reply is always deserialised as SellFeedStorageResp, returned through the BaseResp
        /// type.
        /// </summary>
        public BaseResp GetResp(string response)
        {
            return JsonMapper.ToObject<SellFeedStorageResp>(response);
        }
    }

    public class SellFeedStorageResp : BaseResp
    {
    }

    /// <summary>
    /// 获取畜牧管理条件
    /// </summary>
    public class GetAnimalConfigReq
    {
    }

    public class GetAnimalConfigResp : BaseResp
    {
        public int FeedStorage;        // 饲料库存数量
        public int JinLimit;        // 斤的使用量
    }

    /// <summary>
    /// 设置畜牧管理条件
    /// </summary>
    public class SetAnimalConfigReq
    {
        public int JinLimit;        // 使用总斤数
        public List<AnimalCropItem> Crops;        // 设置的农作物种类
    }

    public class AnimalCropItem
    {
        public int CropNo;        // 农作物ID
        public int Count;        // 仓库中农作物数量
    }

    public class SetAnimalConfigResp : BaseResp
    {
        public int FeedStorage;        // 饲料库存数量
        public int JinLimit;        // 斤的使用量
        public List<LiveStock> Stocks;        // 喂养动物仓库
    }

    /// <summary>
    /// 催化畜禽
    /// </summary>
    public class CatalyticReq
    {
        public int StockNo;        // 畜禽单号
    }

    public class CatalyticResp : BaseResp
    {
        public int Coin;        // 消费的金币数量
    }

    /// <summary>
    /// 获取当前战斗信息
    /// </summary>
    public class GetFightReq
    {
        public int FightID;        // 单号
    }

    public class GetFightResp : BaseResp
    {
        public FightInfo Result;
    }

    /// <summary>
    /// 战斗信息
    /// </summary>
    public class FightInfo
    {
        public int FightID;        // 战斗ID
        public DateTime StartTime;        // 战斗开始时间
        public DateTime EndTime;        // 战斗结束时间
        public Fighter Fighter1;        // 牲口1
        public Fighter Fighter2;        // 牲口2
        /// <summary>
        /// Winner refers to fighter positions: 1 means Fighter1 won and 2 means Fighter2 won.
        /// </summary>
        public int Winner;        // 胜者，1表示Fighter1获胜，2表示Fighter2获胜
        public int MyCoin;        // 我在此战斗下注金币数
        public int MyFollow;        // 我在此投入牲畜的促成值
        /// <summary>
        /// The left and right states are strings carrying item identifiers in the range from
        /// item303 to item315.
        /// </summary>
        public string LeftState;        // 其他状态，暂时只对于龙虾有意义，取自item303到 item315
        public string RightState;        // 其他状态，暂时只对于龙虾有意义，取自item303到 item315
    }

    /// <summary>
    /// 战斗者信息
    /// </summary>
    public class Fighter
    {
        public int PlayerID;        // ID
        public int AnimalNo;        // 动物编号
        public int Weight;        // 动物体重
        public float Odds;        // 当前赔率
        public int Backers;        // 下注人数
        public string Avatar;        // 玩家头像
        public string NickName;        // 昵称
        public float WinOdds;        // 胜率
        public int VipLevel;        // Vip等级
        public int Level;        // 等级
        public DateTime StartTime;        // 开始战斗时间
        public int StockNo;        // 库存密钥，Vip是用到该密钥
        public int MyCoin;        // 我在此战斗中的下注金币数
        public int Hp;        // 当前血量
        public int MaxHp;        // 最大血量
        /// <summary>
        /// This field name is lowercase, unlike the others, so the JSON key must also be "hurts"
        /// exactly for LitJson to map it.
        /// </summary>
        public List<int> hurts;        // 伤害列表
        public int OddsValue;        // 赔率
    }

    /// <summary>
    /// 获取战斗信息列表
    /// </summary>
    public class GetFightListReq
    {
        public int PageNo;        // 页码
        public int PageSize;        // 每页大小
        public int AnimalNo;        // 动物编号
    }

    public class GetFightListResp : BaseResp
    {
        public List<FightInfo> Result;
    }

    /// <summary>
    /// 查看我的战斗列表
    /// </summary>
    public class GetMyFightsReq
    {
        public int PageNo;        // 页码
        public int PageSize;        // 页大小
    }

    public class GetMyFightsResp : BaseResp
    {
        public List<FightInfo> Result;
    }

    /// <summary>
    /// 获取我关注的战斗
    /// </summary>
    public class GetMyFollowFightsReq
    {
        public int PageNo;        // 页码
        public int PageSize;        // 页大小
    }

    public class GetMyFollowFightsResp : BaseResp
    {
        public List<FightInfo> Result;
    }

    /// <summary>
    /// 投币
    /// </summary>
    public class SlotCoinReq
    {
        public int PlayerID;        // 被投元的玩家ID
        public int FightID;        // 战斗ID
        public int Coin;        // 投币数量
    }

    public class SlotCoinResp : BaseResp
    {
        public int Coin;
        public int Balance;        // 余额
    }

    /// <summary>
    /// 投入牲畜
    /// </summary>
    public class JoinFightReq
    {
        public int StockNo;        // 库存单号
    }

    public class JoinFightResp : BaseResp
    {
        public LiveStock Stock;
    }

    /// <summary>
    /// 撤回已经参战的牲畜
    /// </summary>
    public class CancelFightReq
    {
        public int StockNo;        // 库存单号
    }

    public class CancelFightResp : BaseResp
    {
        public LiveStock Stock;
    }

    /// <summary>
    /// 投入循环斗兽场
    /// </summary>
    public class JoinContestReq
    {
        public int StockNo;        // 库存单号
    }

    public class JoinContestResp : BaseResp
    {
        public LiveStock Stock;
    }

    /// <summary>
    /// 撤回循环斗兽场
    /// </summary>
    public class CancelContestReq
    {
        public int StockNo;        // 斗兽单号
    }

    public class CancelContestResp : BaseResp
    {
        public LiveStock Stock;
    }

    /// <summary>
    /// 获取斗兽场状态
    /// </summary>
    public class GetStateReq : BaseReq
    {
        /// <summary>
        /// The reply is always parsed as GetStateResp.
        /// </summary>
        public BaseResp GetResp(string response)
        {
            return JsonMapper.ToObject<GetStateResp>(response);
        }
    }

    public class GetStateResp : BaseResp
    {
        /// <summary>
        /// Stock is only present when the player has an animal fighting, so it can be null.
        /// </summary>
        public LiveStock Stock;        // 当前出战畜禽，如果有才有此值
        public int ContestID;        // 当前斗兽场正在竞猜的单号
        public List<Fighter> JoinWaters;        // 当前斗兽场下一场鏖战中已经投入的名单
        public List<FightInfo> Fights;        // 当前斗兽场历史风云，15/45/75分钟前的竞技
        /// <summary>
        /// State codes are multiples of 1000, except 7001, which means the animal cannot fight;
        /// each code marks one stage of the arena cycle.
        /// </summary>
        public int State;        // 当前斗兽场出战状态，1000 出题，2000 进入均勇榜，3000开战 4000 发篷（截止下注）5000 确实某胜者则获得奖励 ，6000 才追加出战项 7001不可出战
        public DateTime StartTime;        // 出战开始时间
    }

    /// <summary>
    /// 获取自已正在竞猜的雄兽
    /// </summary>
    public class GetMyContestReq
    {
        public int ContestID;        // 竞猜单号
    }

    public class GetMyContestResp : BaseResp
    {
        public int ContestState;        // 状态
        public List<Fighter> Fighters;        // 雄兽列表
        public List<FightInfo> Fights;        // 历史雄兽列表
    }

    /// <summary>
    /// 获取竞猜中雄兽
    /// </summary>
    public class GetContestListReq
    {
    }

    public class GetContestListResp : BaseResp
    {
        /// <summary>
        /// The field name is used as the JSON key as written, so the reply must spell it the same
        /// way.
        /// </summary>
        public List<ContestInfo> contesInfos;
    }

    /// <summary>
    /// 竞猜信息
    /// </summary>
    public class ContestInfo
    {
        public int ContestID;        // 竞猜单号
        public int AnimalNo;        // 竞猜雄兽编号
        public DateTime StartTime;        // 出战开始时间
        public bool IsJoin;        // 是否进入均勇榜：true, false
    }

    /// <summary>
    /// 获取其他竞猜雄兽
    /// </summary>
    public class GetOherContestReq
    {
    }

    public class GetOherContestResp : BaseResp
    {
        public int ContestState;
        public List<Fighter> Fighters;        // 竞猜雄兽列表
        public List<FightInfo> Fights;        // 历史雄兽信息列表
    }

    /// <summary>
    /// HTTP请求：获取我的邮件列表
    /// </summary>
    public class GetMyMailsReq
    {
        /// <summary>
        /// This is the smallest mail ID already read, and the server pages mail relative to it.
        /// </summary>
        public int MinMailID;        // 已读取邮件的最小ID
    }

    public class GetMyMailsResp : BaseResp
    {
        public List<PlayerMail> Mails;        // 我的邮件
    }

    /// <summary>
    /// 玩家邮件
    /// </summary>
    public class PlayerMail
    {
        public int MailID;        // 玩家邮件ID
        public int PlayerID;        // 玩家ID
        public int MailType;        // 邮件类型（1：系统邮件，2：放灯，3：打赏，4：微信分享）
        public DateTime CreateTime;        // 创建时间
        public DateTime Expried;        // 过期时间
        public int SystemMailID;        // 系统邮件ID
        public string Title;        // 邮件标题
        public string Content;        // 邮件内容
        public List<Item> MailItems;        // 邮件道具
        /// <summary>
        /// MailState 3 means the attached items have been claimed; it is a later state than 2,
        /// read.
        /// </summary>
        public int MailState;        // 邮件状态（1：未阅读，2：已阅读，3：已领取）
    }

    /// <summary>
    /// HTTP请求：领取邮件附件道具
    /// </summary>
    public class GainMailItemsReq
    {
        public int MailID;        // 玩家邮件ID
    }

    public class GainMailItemsResp : BaseResp
    {
        public int MailID;
        public Player Player;
    }

    /// <summary>
    /// HTTP请求：阅读邮件
    /// </summary>
    public class ReadMailReq
    {
        /// <summary>
        /// The comment calls this the system mail ID, while DeleteMailReq uses the player's mail
        /// ID; the two kinds of ID must not be mixed up.
        /// </summary>
        public int MailID;        // 系统邮件ID
    }

    public class ReadMailResp : BaseResp
    {
        public int MailID;        // 系统邮件ID
    }

    /// <summary>
    /// HTTP请求：删除邮件
    /// </summary>
    public class DeleteMailReq
    {
        public int MailID;        // 玩家邮件ID
    }

    public class DeleteMailResp : BaseResp
    {
        public int MailID;        // 玩家邮件ID
    }

    /// <summary>
    /// HTTP请求: 查看我的仓库
    /// </summary>
    public class ShowMyBagReq
    {
    }

    public class ShowMyBagResp : BaseResp
    {
        public List<Item> Items;
    }

    /// <summary>
    /// TCP请求: 购买护狗
    /// </summary>
    public class BuyDogReq
    {
        public int Dog;        // 狗的编码
    }

    public class BuyDogResp : BaseResp
    {
    }

    /// <summary>
    /// TCP请求: 喂狗
    /// </summary>
    public class FeedDogReq
    {
        public int Dog;        // 狗的编码
    }

    public class FeedDogResp : BaseResp
    {
    }

    /// <summary>
    /// TCP请求: 变更护狗品种
    /// </summary>
    public class ChangeDogReq
    {
        public int Dog;        // 狗的编码
    }

    public class ChangeDogResp : BaseResp
    {
    }

    /// <summary>
    /// TCP请求: 购买狗粮
    /// </summary>
    public class BuyDogFoodReq
    {
        public int ItemCount;        // 数量
    }

    public class BuyDogFoodResp : BaseResp
    {
        public int Coin;        // 消耗金币数量
        public int Balance;        // 余额
    }

    /// <summary>
    /// TCP请求: 购买钻石
    /// </summary>
    public class BuyProductReq
    {
        public int ProductID;
    }

    public class BuyProductResp : BaseResp
    {
        public int RewardGroupID;
    }

    /// <summary>
    /// 钻石交易
    /// </summary>
    public class CreateGoldTradeReq
    {
        public int ChargeID;        // 充值编号
        public string Platform;        // 游戏平台：ios/android/wechat
    }

    public class CreateGoldTradeResp : BaseResp
    {
        public string Trade;        // 交易凭证
        public string TradeNo;        // 交易单号
    }

    /// <summary>
    /// 兑换充值卡
    /// </summary>
    public class UseRechargeReq
    {
        public string Sign;        // 签名
        public string CardID;        // 充值卡编号
    }

    public class UseRechargeResp : BaseResp
    {
        public string CardID;        // 充值卡卡号
        public int Gold;        // 获得钻石
        public int VipLevel;        // VIP等级
    }

    public class GetGoldTradeReq
    {
        public string TradeNo;
    }

    public class GetGoldTradeResp : BaseResp
    {
        public int TradeState;        // 订单状态
        public int Gold;        // 获得钻石
        public int GoldBalance;        // 钻石余额
        public int VipExp;        // vip经验
        public int VipLevel;        // vip等级
    }

    /// <summary>
    /// 完成补足任务
    /// </summary>
    public class CompleteQuestReq
    {
        public int QuestID;        // 任务编号
    }

    public class CompleteQuestResp : BaseResp
    {
    }

    /// <summary>
    /// 查看成就任务（寻宝领取宝箱）
    /// </summary>
    public class ListTreasureAchieveReq
    {
    }

    public class ListTreasureAchieveResp : BaseResp
    {
        public List<PlayerQuest> List;
    }

    /// <summary>
    /// 领取成就任务的奖励（寻宝领取宝箱）
    /// </summary>
    public class ReceiveTreasureReq
    {
        public int Money;
    }

    public class ReceiveTreasureResp : BaseResp
    {
    }

    /// <summary>
    /// 查看成就任务（普通任务）
    /// </summary>
    public class ListNormalAchieveReq
    {
    }

    public class ListNormalAchieveResp : BaseResp
    {
        public List<PlayerQuest> List;        // 任务列表
    }

    /// <summary>
    /// 玩家任务
    /// </summary>
    public class PlayerQuest
    {
        public int QuestID;        // 任务ID
        public int PlayerID;        // 玩家ID
        public DateTime FinishTime;        // 完成时间
        /// <summary>
        /// State 2 is the only state in which a quest reward can still be claimed.
        /// </summary>
        public int State;        // {1：未完成, 2、已完成未领奖, 3、已完成并领奖}
        public int CurrentValue;        // 玩家当前累计数量
    }

    /// <summary>
    /// 查看玩家签到信息
    /// </summary>
    public class PlayerSignInfoReq
    {
    }

    public class PlayerSignInfoResp : BaseResp
    {
        public PlayerSignin SignInfo;
        public List<QuestView> Quests;        // 补签任务列表
        public int SignPay;        // 每次补签的价格
    }

    public class PlayerSignin
    {
        public int IsPay;        // 玩家当日是否补签
        public int PlayerID;        // 玩家ID
        public int Num;        // 签到次数
        public DateTime CreateTime;        // 第一次签到时间
        public DateTime LastTime;        // 每次签到时更新时间
        public int PaySign;        // 已经补签的次数
        public DateTime PaySignTime;        // 补签时间
    }

    public class QuestView
    {
        public int QuestID;        // ID
        public int TargetValue;        // 任务指标值
        public List<Item> RewardItems;        // 任务奖励
        public List<Item> ConditionItems;        // 任务条件
    }

    /// <summary>
    /// 签到
    /// </summary>
    public class SignInReq
    {
    }

    public class SignInResp : BaseResp
    {
    }

    /// <summary>
    /// 补签
    /// </summary>
    public class PaySignInReq
    {
        /// <summary>
        /// IsPay 0 means a free make-up sign-in, and 1 means diamonds are charged for it.
        /// </summary>
        public int IsPay;        // 是否扣钻石，0:免费 1：扣钻
        public int PaySign;        // 需要补签次数
    }

    public class PaySignInResp : BaseResp
    {
    }

    /// <summary>
    /// 查看成就任务(VIP)
    /// </summary>
    public class ListVipAchieveReq
    {
    }

    public class ListVipAchieveResp : BaseResp
    {
        public List<PlayerQuest> List;
    }

    /// <summary>
    /// 等级排行
    /// </summary>
    public class GetLevelTopReq
    {
    }

    public class GetLevelTopResp : BaseResp
    {
        public List<Rank> Result;        // 前10名排行榜
    }

    public class Rank
    {
        public int PlayerID;        // 玩家ID
        public string NickName;        // 昵称
        public string Avatar;        // 头像
        public int Value;        // 等级值
        /// <summary>
        /// IsReceive 0 means the ranking reward has not been claimed, and 1 means it has.
        /// </summary>
        public int IsReceive;        // 是否领取 0未领取 1已领取
        public List<Item> Items;
    }

    /// <summary>
    /// 斗兽场资产排行
    /// </summary>
    public class GetCoinTopReq
    {
    }

    public class GetCoinTopResp : BaseResp
    {
        public List<Rank> Result;        // 前10名排行榜
    }

    /// <summary>
    /// 冒险竞猜个人最高资产排行
    /// </summary>
    public class GetAdventureSingleCoinTopReq
    {
    }

    public class GetAdventureSingleCoinTopResp : BaseResp
    {
        public GameTopRank Result;        // 前10名排行榜
    }

    /// <summary>
    /// 斗兽竞猜个人最高资产排行
    /// </summary>
    public class GetFightCoinTopReq
    {
    }

    public class GetFightCoinTopResp : BaseResp
    {
        public GameTopRank Result;        // 前10名排行榜
    }

    public class GameTopRank
	{
        public List<Rank> Ranks; // 排行数据
        public List<Rank> LastRank; // 前一期排行数据
        /// <summary>
        /// The current player's value is returned separately because the player may not appear in
        /// the top entries of Ranks.
        /// </summary>
        public int CurPlayerFightCoin; // 当前玩家的斗兽最高资产
	}

	public class ReceiveTopAwardReq
    {
        public int Type;     //1.冒险竞猜排行 2
    }

    public class ReceiveTopAwardResp : BaseResp
    {
    }

    /// <summary>
    /// 获取寻宝排行
    /// </summary>
    public class GetTreasureSortReq
    {
    }

    public class GetTreasureSortResp : BaseResp
    {
        public List<PlayerTreasureSort> data; 
    }

    public class PlayerTreasureSort
    {
        public int PlayerID;        // 玩家ID
        public string NickName;     // 昵称
        public string Avatar;       // 头像
        public int Yuan;            // 排序值
    }

    /// <summary>
    /// 出售道具
    /// </summary>
    public class SellItemReq
    {
        public int ItemID;        // 道具ID
        public int ItemFrom;        // 道具来源
        public int ItemCount;        // 售卖数量
    }

    public class SellItemResp : BaseResp
    {
        public int Coin;        // 获得的金币
        public int Balance;        // 余额
    }

    /// <summary>
    /// 设置简介
    /// </summary>
    public class SetIntroReq
    {
        public string Intro;        // 简介
    }

    public class SetIntroResp : BaseResp
    {
    }

    /// <summary>
    /// 获取平台游戏事件列表
    /// </summary>
    public class GetEventsReq
    {
    }

    public class GetEventsResp : BaseResp
    {
        public List<GameEvent> Result;
    }

    /// <summary>
    /// 游戏事件信息
    /// </summary>
    public class GameEvent
    {
        public int Type;        // 活动类型，1 弹窗
        public int EventID;        // 唯一ID
        public string EventName;        // 事件名
        public string EventUrl;        // 事件URL
        public string IcoUrl;        // 图标URIL
        public DateTime StartDate;        // 起始时间
        public DateTime EndDate;        // 结束时间
        public int IsPopup;        // 是否弹出：1弹出，0否
        public int IsEnabled;        // 是否启用：1启用，0否
    }

    /// <summary>
    /// 开始手机号绑定
    /// </summary>
    public class BeginBindMobileReq
    {
        public string Mobile;        // 手机号
    }

    public class BeginBindMobileResp : BaseResp
    {
    }

    /// <summary>
    /// 结束手机号绑定
    /// </summary>
    public class EndBindMobileReq
    {
        public string Mobile;        // 手机号
        public string PlayerName;        // 真实姓名
        public string AlipayAccount;        // 支付宝账号
        public string SmsCode;        // 短信验证码
    }

    public class EndBindMobileResp : BaseResp
    {
    }

    /// <summary>
    /// 获取正在拍卖中的物品
    /// </summary>
    public class GetAuctioningReq
    {
        public int PageNo;        // 页码
        public int PageSize;        // 每页物品的数量
        public string Word;        // 关键字
    }

    public class GetAuctioningResp : BaseResp
    {
        public List<AuctionSellItem> List;
    }

    /// <summary>
    /// 拍卖中的信息
    /// </summary>
    public class AuctionSellItem
    {
        public int RecordID;        // 记录ID
        public int PlayerID;        // 玩家ID
        public int ItemID;        // 物品ID
        public int ItemFrom;        // 物品来源
        public int ItemCount;        // 物品数量，大于1个时通常是牲畜。
        public DateTime RecordTime;        // 上架时间
        public int Coin;        // 金币数
        public int BuyerID;        // 购买者ID
        public string ExParam;        // 额外参数
        /// <summary>
        /// RecordState uses -1 for removed from sale, 1 for newly listed and 2 for sold; 0 is not
        /// among these values.
        /// </summary>
        public int RecordState;        // 状态，-1：下架，1：新上架，2：已拍出
        public string ItemName;        // 道具名
        public DateTime OpTime;        // 操作时间
        public string Description;        // 牲畜描述
        public DateTime EndTime;        // 结束时间
        public string NickName;        // 描述
    }

    /// <summary>
    /// 获取我上架的物品信息
    /// </summary>
    public class GetMyAuctioningReq
    {
    }

    public class GetMyAuctioningResp : BaseResp
    {
        public List<AuctionSellItem> List;
    }

    /// <summary>
    /// 上架商品
    /// </summary>
    public class AddItemReq
    {
        public int ItemID;        // 道具ID
        public int ItemCount;        // 道具数量
        public int ItemFrom;        // 道具来源
        /// <summary>
        /// Coin is a fixed price paid in coins, not a starting bid.
        /// </summary>
        public int Coin;        // 一口价
        public string Description;        // 描述
    }

    public class AddItemResp : BaseResp
    {
        public int RecordID;        // 记录ID
    }

    /// <summary>
    /// 上架牲畜
    /// </summary>
    public class AddAnimalReq
    {
        public int StockNo;        // 库存单号
        public int ItemID;        // 道具ID
        public int Coin;        // 一口价
        public string Description;        // 描述
    }

    public class AddAnimalResp : BaseResp
    {
        public int RecordID;        // 记录ID
    }

    /// <summary>
    /// 下架物品
    /// </summary>
    public class AuctionRemoveReq
    {
        public int RecordID;        // 记录ID
    }

    public class AuctionRemoveResp : BaseResp
    {
        public int RecordID;        // 记录ID
    }

    /// <summary>
    /// 购买物品
    /// </summary>
    public class AuctionBuyReq
    {
        public int RecordID;        // 记录ID
    }

    public class AuctionBuyResp : BaseResp
    {
        public int Coin;        // 花费的金币
        public int Balance;        // 余额
    }


    /// <summary>
    /// 购买道具卡
    /// </summary>
    public class BuyItemCardReq
    {
        /// <summary>
        /// Index is the card's slot position, sent separately from CardID.
        /// </summary>
        public int Index;        // 道具卡的位置
        public int CardID;        // 道具卡ID
    }

    public class BuyItemCardResp : BaseResp
    {
        public int Coin;        // 消耗金币数
        public int Balance;        // 剩余金币数
    }

    /// <summary>
    /// 使用道具卡
    /// </summary>
    public class UseItemCardReq
    {
        public int CardID;        // 道具卡ID
        public int Used;        // 使用次数
    }

    public class UseItemCardResp : BaseResp
    {
    }

    /// <summary>
    /// 玩家获得的道具卡
    /// </summary>
    public class GetMyCardsReq
    {
    }

    public class GetMyCardsResp : BaseResp
    {
        public List<PlayerItemCard> Result;
    }

    public class PlayerItemCard
    {
        public int PlayerID;        // 玩家ID
        public int CardID;        // 道具卡ID
        public DateTime StartTime;        // 创建时间
        public DateTime EndTime;        // 过期时间
        public int Used;        // 已使用次数
    }

    /// <summary>
    /// 领取道具卡
    /// </summary>
    public class PickReq
    {
        public int CardID;        // 道具卡ID
    }

}
