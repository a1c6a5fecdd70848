using UnityEngine;
using System;

namespace Game.IslandGame
{
    /// <summary>点位特效配置</summary>
    public class MapEffectConfig
    {
        /// <summary>点位配置</summary>
        public MapPointEffectConfig[] pointConfigs;
    }
    /// <summary>点位特效配置</summary>
    public class MapPointEffectConfig
    {
        /// <summary>点位类型</summary>
        public string type;
        /// <summary>效果</summary>
        public int effect;
    }

    /// <summary>特效显示类型配置</summary>
    public class EffectShowTypeConfig
    {
        /// <summary>方向 1右 2左</summary>
        public int direction;
        /// <summary>所属类型</summary>
        public string type;
        /// <summary>展示类型 0不显示 1头顶前 2头顶后 3name前 4name后 5脚边</summary>
        public int showType;
        /// <summary>偏移坐标</summary>
        public Vector2 offset;
        /// <summary>ui偏移坐标</summary>
        public Vector2 uiOffsetPos;

        /// <summary>ui缩放</summary>
        public float uiScale;
    }

    /// <summary>事件详情配置</summary>
    public class EventDetailConfig
    {
        /// <summary>详情id</summary>
        public int detailId;
        /// <summary>地图事件特效</summary>
        public string effectType;
    }


    /// <summary>地图事件类型</summary>
    public class MapEventType
    {
        /// <summary>普通</summary>
        public const int Normal = 1;
        /// <summary>特殊</summary>
        public const int Special = 2;
        /// <summary>随机</summary>
        public const int Random = 3;
        /// <summary>随机移动</summary>
        public const int RandomMove = 4;
        /// <summary>主动攻击</summary>
        public const int Attack = 5;
        /// <summary>障碍</summary>
        public const int Obstacle = 6;
        /// <summary>传送</summary>
        public const int Convey = 7;
        /// <summary>临时点位开始类型</summary>
        public const int MapTempType = 1000;
    }

    /// <summary>事件日志类型</summary>
    public class EventLogType
    {
        /// <summary>地图</summary>
        public const int MapType = 1;
        /// <summary>BuffEnum</summary>
        public const int BuffEnum = 2;
        /// <summary>临时点位</summary>
        public const int MapTempType = 3;
    }

    /// <summary>临时地图点位事件类型</summary>
    public class MapTempEventType
    {
        /// <summary>暂停</summary>
        public const int Stop = 1;
        /// <summary>开采(全图金币奖励)</summary>
        public const int Ore = 2;
    }

    /// <summary>玩家buff类型</summary>
    public class PlayerBuffType
    {
        /// <summary>骰子数量加成</summary>
        public const int Dice = 0;
        /// <summary>伤害值加成</summary>
        public const int HurtAdd = 1;
        /// <summary>暂停步数</summary>
        public const int Stop = 2;
        /// <summary>无敌</summary>
        public const int Muteki = 3;
        /// <summary>伤害值减免</summary>
        public const int HurtDel = 4;
    }

    /// <summary>Buff类型</summary>
    public class BuffType
    {
        /// <summary>失忆</summary>
        public const int Stop = 1;
        /// <summary>灼烧</summary>
        public const int Hurt = 2;
        /// <summary>数字儿童</summary>
        public const int Dice = 3;
        /// <summary>暴虐</summary>
        public const int Violent = 4;
        /// <summary>掠夺</summary>
        public const int Plunder = 5;
        /// <summary>制裁</summary>
        public const int Sanctions = 6;

        /// <summary>无敌</summary>
        public const int Muteki = 100;
    }

    /// <summary>地图事件特效类型</summary>
    public class MapEventEffectType
    {
        /// <summary>寒霖-落雪</summary>
        public const string BingLin = "BingLin";
        /// <summary>焱雪应-雪碰撞</summary>
        public const string BingYan = "BingYan";
        /// <summary>古幽怪谣封-入口</summary>
        public const string GuGuaiYaoFeng = "GuGuaiYaoFeng";
        /// <summary>地狱之门-移动</summary>
        public const string DiYuZhiMen = "DiYuZhiMen";
        /// <summary>燄矢帝池-地面火焰</summary>
        public const string YanShiDiChi = "YanShiDiChi";
        /// <summary>赐缘真机关-气泡</summary>
        public const string CiYuanZhenJiGuan = "CiYuanZhenJiGuan";
        /// <summary>溺水饕餮-尖刺</summary>
        public const string NiShuiSanQian = "NiShuiSanQian";
        /// <summary>火艳屏障-火焰</summary>
        public const string HuoYanPingZhang = "HuoYanPingZhang";
        /// <summary>焱荣地心火-火焰</summary>
        public const string YanRongDiXinHuo = "YanRongDiXinHuo";
        /// <summary>旋风魔法阵-旋风</summary>
        public const string XuanFengMoFaZhen = "XuanFengMoFaZhen";
        /// <summary>致盲光衔镜-漆黑</summary>
        public const string ZhiMangGuangXianJing = "ZhiMangGuangXianJing";
        /// <summary>致咒死-咒死</summary>
        public const string ZhiZhuSi = "ZhiZhuSi";
        /// <summary>部落机关-闪电</summary>
        public const string BuLuoJiGuan = "BuLuoJiGuan";
        /// <summary>部落原骨机关-尖刺</summary>
        public const string BuLuoYuanGuJiGuan = "BuLuoYuanGuJiGuan";
        /// <summary>金花水月-眩晕</summary>
        public const string JinHuaShuiYue = "JinHuaShuiYue";
        /// <summary>陷泾-超级陷阱</summary>
        public const string XianJing = "XianJing";
        /// <summary>莫愉之则-失忆</summary>
        public const string MoYuZhiZe = "MoYuZhiZe";
        /// <summary>八卦阵-旋风大乱</summary>
        public const string BaGuaZhen = "BaGuaZhen";
        /// <summary>重天火-无敌</summary>
        public const string ChongTianHuo = "ChongTianHuo";
        /// <summary>飞沙走石-落石</summary>
        public const string FeiShaZouShi = "FeiShaZouShi";
        /// <summary>闪电-闪电</summary>
        public const string ShanDian = "ShanDian";
        /// <summary>风蝶幻镜-花瓣飘落</summary>
        public const string FengDieHuanJing = "FengDieHuanJing";
        /// <summary>红田阵-转圈</summary>
        public const string HongTianZhen = "HongTianZhen";
        /// <summary>水蛛-水滴</summary>
        public const string ShuiZhu = "ShuiZhu";
        /// <summary>灵华阵-转圈奖金</summary>
        public const string LingHuaZhen = "LingHuaZhen";
        /// <summary>魔瑜符阵-转圈奖金</summary>
        public const string MoYuFuZhen = "MoYuFuZhen";
        /// <summary>险人球-哄抢</summary>
        public const string XianRenQiu = "XianRenQiu";
        /// <summary>原始人-眩晕</summary>
        public const string YuanShiRen = "YuanShiRen";
        /// <summary>师九虎仙-活动关卡</summary>
        public const string ShiJiuHuXian = "ShiJiuHuXian";
        /// <summary>大力熊-搓手+高声攻击</summary>
        public const string DaLiXiong = "DaLiXiong";
        /// <summary>大铰牛-高声攻击</summary>
        public const string DaJiaoNiu = "DaJiaoNiu";
        /// <summary>幽冥杞士-高声攻击</summary>
        public const string YouMingQiShi = "YouMingQiShi";
        /// <summary>鄂末灵帝-眩晕</summary>
        public const string EMoLingDi = "EMoLingDi";
        /// <summary>毒蝎-失忆</summary>
        public const string DuXie = "DuXie";
        /// <summary>流星锤夜珠-眩晕</summary>
        public const string LiuXingChuiYeZhu = "LiuXingChuiYeZhu";
        /// <summary>白色祈使-高声攻击</summary>
        public const string BaiSeQiShi = "BaiSeQiShi";
        /// <summary>盗贼-失忆</summary>
        public const string DaoZei = "DaoZei";
        /// <summary>石头人-高声攻击</summary>
        public const string ShiTouRen = "ShiTouRen";
        /// <summary>神兽嬴孺-高声攻击</summary>
        public const string ShenShouYingRu = "ShenShouYingRu";
        /// <summary>红蕉-失忆</summary>
        public const string HongJiao = "HongJiao";
        /// <summary>红袍术士-高声攻击</summary>
        public const string HongPaoShuShi = "HongPaoShuShi";
        /// <summary>仰蛟鄂魔-眩晕</summary>
        public const string YangJiaoEMo = "YangJiaoEMo";
        /// <summary>蘑菇妖-高声攻击</summary>
        public const string MoGuYao = "MoGuYao";
        /// <summary>辨腹怪-高声攻击</summary>
        public const string BianFuGuai = "BianFuGuai";
        /// <summary>部落护卫长-搓手+高声攻击</summary>
        public const string BuLuoHuWeiZhang = "BuLuoHuWeiZhang";
        /// <summary>野人-失手</summary>
        public const string YeRen = "YeRen";
        /// <summary>野人石球-高声攻击+失手</summary>
        public const string YeRenShiQiu = "YeRenShiQiu";
        /// <summary>野猪屠夫-搓手+高声攻击</summary>
        public const string YeZhuTuFu = "YeZhuTuFu";
        /// <summary>金童僧人-高声攻击</summary>
        public const string JinTongSengRen = "JinTongSengRen";
        /// <summary>镰刀杀手-搓手+高声攻击</summary>
        public const string LianDaoShaShou = "LianDaoShaShou";
        /// <summary>血妖仙-眩晕</summary>
        public const string XueRen = "XueRen";
        /// <summary>骷髅僧-失手</summary>
        public const string KuLouSengRen = "KuLouSengRen";
        /// <summary>枯骨枪手-眩晕</summary>
        public const string KuLouQiangShou = "KuLouQiangShou";
        /// <summary>影神人-眩晕</summary>
        public const string YingShenRen = "YingShenRen";
        /// <summary>黄巾巨人-眩晕</summary>
        public const string HuangJinJuRen = "HuangJinJuRen";
        /// <summary>冰焱之心-冰雪</summary>
        public const string BingYanZhiXin = "BingYanZhiXin";
        /// <summary>箭之力-失手增幅</summary>
        public const string JianZhiLi = "JianZhiLi";
        /// <summary>力量强化 - 搓手增幅</summary>
        public const string LiLiangQiangHua = "LiLiangQiangHua";
        /// <summary>噬遗书-眩晕增幅</summary>
        public const string ShengYuShu = "ShengYuShu";
        /// <summary>暗之力-失手增幅</summary>
        public const string AnZhiLi = "AnZhiLi";
        /// <summary>水之力-高声威力增幅</summary>
        public const string ShuiZhiLi = "ShuiZhiLi";
        /// <summary>水之盾-fear增伤</summary>
        public const string ShuiZhiDun = "ShuiZhiDun";
        /// <summary>法老护盾-DEF</summary>
        public const string FaLaoHuDun = "FaLaoHuDun";
        /// <summary>法老护符-DEF</summary>
        public const string FaLaoHuFu = "FaLaoHuFu";
        /// <summary>灵光阵-回复技力增幅</summary>
        public const string LingGuangZhen = "LingGuangZhen";
        /// <summary>神力臂佑-血速</summary>
        public const string ShenLiBiYou = "ShenLiBiYou";
        /// <summary>弘曦-回合+2</summary>
        public const string HongXi = "HongXi";
        /// <summary>风之力-血速</summary>
        public const string FengZhiLi = "FengZhiLi";
        /// <summary>风袭疏浮-回合+2</summary>
        public const string FengXiuShuFu = "FengXiuShuFu";
        /// <summary>飞龙之力-回合+3</summary>
        public const string FeiLongZhiLi = "FeiLongZhiLi";
        /// <summary>黑旋风阵-收伤增幅</summary>
        public const string HeiXuanFengZhen = "HeiXuanFengZhen";
        /// <summary>黑色印记红光-收伤增幅</summary>
        public const string HeiSeYinJiHongGuang = "HeiSeYinJiHongGuang";
        /// <summary>八卦环-闪避增幅</summary>
        public const string BaGuaHuan = "BaGuaHuan";
        /// <summary>回灵术-带毒量减半</summary>
        public const string HuiLingShu = "HuiLingShu";
        /// <summary>降灵型-魰</summary>
        public const string JiangLingXing = "JiangLingXing";
        /// <summary>金钟罩-回合加成</summary>
        public const string JinZhongZhao = "JinZhongZhao";
        /// <summary>力量光环-威力增幅+条气</summary>
        public const string LiLiangGuangHuan = "LiLiangGuangHuan";
        /// <summary>能量加持(潜能技)-血速</summary>
        public const string NengLiangJiaChi = "NengLiangJiaChi";
        /// <summary>破魔甲-携带技力</summary>
        public const string PoMoJia = "PoMoJia";

        /// <summary>传送特效</summary>
        public const string ChuangSongTeXiao = "ChuangSongTeXiao";
        /// <summary>路障</summary>
        public const string LuZhang = "LuZhang";


        // 以下是brefEffect2区分的buff
        /// <summary>暂停移动</summary>
        public const string Stop = "Stop";
        /// <summary>伤害值提升</summary>
        public const string HurtAdd = "HurtAdd";
        /// <summary>伤害值减免</summary>
        public const string HurtDel = "HurtDel";
        /// <summary>骰子数量提升</summary>
        public const string Dice = "Dice";
        /// <summary>无敌</summary>
        public const string Muteki = "Muteki";
    }

    /// <summary>地图特效buff类型</summary>
    public class MapBuffEffectType
    {
    }

    /// <summary>地图特效显示类型</summary>
    public class MapEffectShowType
    {
        /// <summary>后</summary>
        public const int Back = 0;
        /// <summary>前</summary>
        public const int Front = 1;
        /// <summary>自定义</summary>
        public const int Custom = 2;
        /// <summary>临时</summary>
        public const int Temp = Custom;

    }

    /// <summary>地图特效方向</summary>
    public class MapEffectDirection
    {
        /// <summary>右</summary>
        public const int Right = 1;
        /// <summary>左</summary>
        public const int Left = 2;
    }

    /// <summary>页面移动位置常量</summary>
    public class PositionConst
    {
    }
}
