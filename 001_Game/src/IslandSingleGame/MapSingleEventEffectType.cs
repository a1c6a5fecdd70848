using UnityEngine;

namespace Game.IslandSingleGame
{
    /// <summary>
    /// 驿站效果类型
    /// </summary>
    public class MapSingleEventEffectType
    {
        /// <summary> 冰霖-无法移动 </summary>
        public const string BingLin = "BingLin";
        /// <summary> 冰焰-5伤害</summary>
        public const string BingYan = "BingYan";
        /// <summary> 鬼怪妖峰(-1肉)</summary>
        public const string GuGuaiYaoFeng = "GuGuaiYaoFeng";
        /// <summary> 地狱之门(-3肉)</summary>
        public const string DiYuZhiMen = "DiYuZhiMen";
        /// <summary> 烟视地池(-5肉)</summary>
        public const string YanShiDiChi = "YanShiDiChi";
        /// <summary> 慈愿镇纪馆 </summary>
        public const string CiYuanZhenJiGuan = "CiYuanZhenJiGuan";
        /// <summary> 逆水三千 </summary>
        public const string NiShuiSanQian = "NiShuiSanQian";
        /// <summary> 火焰萍障 </summary>
        public const string HuoYanPingZhang = "HuoYanPingZhang";
        /// <summary> 炎盛帝心火 </summary>
        public const string YanRongDiXinHuo = "YanRongDiXinHuo";
        // XuanFengMoFaZhen
        /// <summary> 旋风魔法阵 </summary>
        public const string XuanFengMoFaZhen = "XuanFengMoFaZhen";
        // ZhiMangGuangXianJing
        /// <summary> 炽芒光线镜 </summary>
        public const string ZhiMangGuangXianJing = "ZhiMangGuangXianJing";
        // ZhiZhuSi
        /// <summary> 织珠司 </summary>
        public const string ZhiZhuSi = "ZhiZhuSi";
        // BuLuoJiGuan
        /// <summary> 部落机关 </summary>
        public const string BuLuoJiGuan = "BuLuoJiGuan";
        // BuLuoYuanGuJiGuan
        /// <summary> 部落远古机关 </summary>
        public const string BuLuoYuanGuJiGuan = "BuLuoYuanGuJiGuan";
        // JinHuaShuiYue
        /// <summary> 金华水月 </summary>
        public const string JinHuaShuiYue = "JinHuaShuiYue";
        // XianJing
        /// <summary> 陷境 </summary>
        public const string XianJing = "XianJing";

        // MoYuZhiZe  
        /// <summary> 冥狱之责 </summary>
        public const string MoYuZhiZe = "MoYuZhiZe";
        // BaGuaZhen
        /// <summary> 八卦阵 </summary>
        public const string BaGuaZhen = "BaGuaZhen";
        // ChongTianHuo
        /// <summary> 冲天火 </summary>
        public const string ChongTianHuo = "ChongTianHuo";
        // FeiShaZouShi
        /// <summary> 飞沙走石</summary>
        public const string FeiShaZouShi = "FeiShaZouShi";
        // ShanDian
        ///  <summary> 闪电 </summary>
        public const string ShanDian = "ShanDian";
        // FengDieHuanJing
        /// <summary> 疯蝶幻境 </summary>
        public const string FengDieHuanJing = "FengDieHuanJing";
        // HongTianZhen
        /// <summary> 轰天阵 </summary>
        public const string HongTianZhen = "HongTianZhen";
        // ShuiZhu
        /// <summary> 水柱 </summary>
        public const string ShuiZhu = "ShuiZhu";
        // LingHuaZhen
        /// <summary> 灵华阵 </summary>
        public const string LingHuaZhen = "LingHuaZhen";
        // MoYuFuZhen
        /// <summary> 魔羽符阵 </summary>
        public const string MoYuFuZhen = "MoYuFuZhen";
        // BingYanZhiXin
        /// <summary> 冰炎之心 </summary>
        public const string BingYanZhiXin = "BingYanZhiXin";
        // JianZhiLi
        /// <summary> 监狱力 </summary>
        public const string JianZhiLi = "JianZhiLi";
        // LiLiangQiangHua
        /// <summary> 俐量强化 </summary>
        public const string LiLiangQiangHua = "LiLiangQiangHua";
        // ShengYuShu
        /// <summary> 圣域术 </summary>
        public const string ShengYuShu = "ShengYuShu";
        // AnZhiLi
        /// <summary> 暗之力 </summary>
        public const string AnZhiLi = "AnZhiLi";
        // ShuiZhiLi
        /// <summary> 水之力 </summary>
        public const string ShuiZhiLi = "ShuiZhiLi";
        // ShuiZhiDun
        /// <summary> 水之盾 </summary>
        public const string ShuiZhiDun = "ShuiZhiDun";
        // FaLaoHuDun
        /// <summary> 法老护盾 </summary>
        public const string FaLaoHuDun = "FaLaoHuDun";
        // FaLaoHuFu
        /// <summary> 法老护佛 </summary>
        public const string FaLaoHuFu = "FaLaoHuFu";
        // LingGuangZhen
        /// <summary> 灵光阵 </summary>
        public const string LingGuangZhen = "LingGuangZhen";
        // ShenLiBiYou
        /// <summary> 神离比肓 </summary>
        public const string ShenLiBiYou = "ShenLiBiYou";
        // HongXi
        /// <summary> 红晰 </summary>
        public const string HongXi = "HongXi";
        // FengZhiLi
        /// <summary> 风之力 </summary>
        public const string FengZhiLi = "FengZhiLi";
        // FengXiuShuFu
        /// <summary> 风袖术符 </summary>
        public const string FengXiuShuFu = "FengXiuShuFu";
        // FeiLongZhiLi
        /// <summary> 飞龙之力 </summary>
        public const string FeiLongZhiLi = "FeiLongZhiLi";
        // HeiXuanFengZhen
        /// <summary> 黑玄风阵 </summary>
        public const string HeiXuanFengZhen = "HeiXuanFengZhen";
        // HeiSeYinJiHongGuang
        /// <summary> 黑色隐迹，红芒 </summary>
        public const string HeiSeYinJiHongGuang = "HeiSeYinJiHongGuang";
        // BaGuaHuan
        /// <summary> 八卦环 </summary>
        public const string BaGuaHuan = "BaGuaHuan";
        // HuiLingShu
        /// <summary> 回灵术 </summary>
        public const string HuiLingShu = "HuiLingShu";
        // JiangLingXing
        /// <summary> 将灵星 </summary>
        public const string JiangLingXing = "JiangLingXing";
        // JinZhongZhao
        /// <summary> 金钟罩 </summary>
        public const string JinZhongZhao = "JinZhongZhao";
        // LiLiangGuangHuan
        /// <summary> 俐量光环 </summary>
        public const string LiLiangGuangHuan = "LiLiangGuangHuan";
        /// <summary> 能量加持 </summary>
        public const string NengLiangJiaChi = "NengLiangJiaChi";
        // PoMoJia
        /// <summary> 破魔甲 </summary>
        public const string PoMoJia = "PoMoJia";
        // ZhiCai
        /// <summary> 制裁 </summary>
        public const string ZhiCai = "ZhiCai";
        // ChuangSongTeXiao
        /// <summary> 传送特效 </summary>
        public const string ChuangSongTeXiao = "ChuangSongTeXiao";
        // LuZhang
        /// <summary> 路障 </summary>
        public const string LuZhang = "LuZhang";
        //QianJin
        /// <summary> 前进 </summary>
        public const string QianJin = "QianJin";
        // HouTui
        /// <summary> 后退 </summary>
        public const string HouTui = "HouTui";



    }
    /// <summary>
    /// buff效果类型
    /// </summary>
    public class MapSingleBuffEffectType
    {
        /// <summary> 停止1回合 </summary>
        public const string Stop = "Stop";
        /// <summary> 伤害增加1次 </summary>
        public const string HurtAdd = "HurtAdd";
        /// <summary> 伤害减少一次 </summary>
        public const string HurtDel = "HurtDel";
        /// <summary> 骰子多骰一个 </summary>
        public const string Dice = "Dice";
        /// <summary> 无敌 </summary>
        public const string Muteki = "Muteki";
        /// <summary> 暴虐 </summary>
        public const string Violent = "Violent";
        /// <summary> 掠夺 </summary>
        public const string Plunder = "Plunder";
        /// <summary> 制裁 </summary>
        public const string Sanctions = "Sanctions";
    }
    /// <summary>
    /// Monster kinds are string constants whose value is exactly the member name, like the effect
    /// and buff types above. Code comparing against these values matches on the literal string, so
    /// renaming a value (not just the member) changes what it matches.
    /// </summary>
    public class MapMonsterType
    {
        // AnHeiHaiDao
        public const string AnHeiHaiDao = "AnHeiHaiDao";
        // BaiGuQiShi
        public const string BaiGuQiShi = "BaiGuQiShi";
        // BaiMeiXiong
        public const string BaiMeiXiong = "BaiMeiXiong";
        // CangBaoHuiLang
        public const string CangBaoHuiLang = "CangBaoHuiLang";
        // DiLing
        public const string DiLing = "DiLing";
        // HanBingGuaiWu
        public const string HanBingGuaiWu = "HanBingGuaiWu";
        // HeiLingJiaoRen
        public const string HeiLingJiaoRen = "HeiLingJiaoRen";
        // HeiNiuGuai
        public const string HeiNiuGuai = "HeiNiuGuai";
        // HeiXiongGuai
        public const string HeiXiongGuai = "HeiXiongGuai";
        // HeiYouJing
        public const string HeiYouJing = "HeiYouJing";
        // HongSeBianFu
        public const string HongSeBianFu = "HongSeBianFu";
        // HongYanZhanShi
        public const string HongYanZhanShi = "HongYanZhanShi";
        // JiJiaoChangBiYuan
        public const string JiJiaoChangBiYuan = "JiJiaoChangBiYuan";
        // JinJiaHeiNiu
        public const string JinJiaHeiNiu = "JinJiaHeiNiu";
        // KuShuJing
        public const string KuShuJing = "KuShuJing";
        // LaoDiJing
        public const string LaoDiJing = "LaoDiJing";
        // LvGuaiWu
        public const string LvGuaiWu = "LvGuaiWu";
        // MoHuaBeiJiXiong
        public const string MoHuaBeiJiXiong = "MoHuaBeiJiXiong";
        // MuNaiYiSangShi
        public const string MuNaiYiSangShi = "MuNaiYiSangShi";
        // PaXingShuiGuai
        public const string PaXingShuiGuai = "PaXingShuiGuai";
        // RongRuJuShou
        public const string RongRuJuShou = "RongRuJuShou";
        // ShuangFuGuai
        public const string ShuangFuGuai = "ShuangFuGuai";
        // ShuMuKongLong
        public const string ShuMuKongLong = "ShuMuKongLong";
        // SiJiaoXiYi
        public const string SiJiaoXiYi = "SiJiaoXiYi";
        // TeZhongKuLou
        public const string TeZhongKuLou = "TeZhongKuLou";
        // WuGong
        public const string WuGong = "WuGong";
        // YangTouGongShou
        public const string YangTouGongShou = "YangTouGongShou";
        // YanJiangJuShou
        public const string YanJiangJuShou = "YanJiangJuShou";
        // YinSeQiBing
        public const string YinSeQiBing = "YinSeQiBing";
        // ZhaoHunShi
        public const string ZhaoHunShi = "ZhaoHunShi";
    }

    /// <summary>
    /// buff和效果 显示表现小图标 的配置信息
    /// </summary>
    public class MapSingleEffectShowTypeConfig
    {
        /// <summary>
        /// 类型
        /// </summary>
        public string type;
        /// <summary>
        /// 显示方式 0 图片 1 文字
        /// </summary>
        public int showType;
        /// <summary>
        /// 位置偏移量
        /// </summary>
        public Vector2 uiOffsetPos;
        /// <summary>
        /// 缩放
        /// </summary>
        public double uiScale;
    }
}
