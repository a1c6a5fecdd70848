/*
 * Static configuration data for a single-player map: two display tables keyed by a type string,
 * one for effects and one for monsters, plus a layout that places types in numbered slots. The
 * class has fields only and no methods, so all behaviour lives in the code that reads these lists.
 * Each non-null slot in the layout names a type that also appears in one of the two display
 * tables. Static field initializers run in textual order, so the layout object must be declared
 * before the list that collects it.
 */
using System.Collections.Generic;
using ILRuntime.Runtime;
using UnityEngine;

namespace Game.IslandSingleGame
{
    /// <summary>
    /// Every member is a public static field set once when the type initializes; the lists are
    /// mutable, so any change made through them is seen by all readers.
    /// </summary>
    public class IslandSingleGameConst
    {
        /// <summary>
        /// Display settings for non-monster types; showType takes 0, 1 or 2 here, with 2 used only
        /// by DiYuZhiMen, and no type string repeats. uiOffsetPos has x 0 except BaGuaZhen and
        /// AnZhiLi at -5, and y between -60 and 0. uiScale ranges from 1 (BingYanZhiXin, BaGuaHuan,
        /// ZhiCai) to 1.8 (LiLiangQiangHua).
        /// </summary>
        public static List<MapSingleEffectShowTypeConfig> singleEffectShowTypeConfigs = new List<MapSingleEffectShowTypeConfig>()
        {
            new () { type = "BingLin",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "BingYan",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "GuGuaiYaoFeng",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "DiYuZhiMen",showType = 2,uiOffsetPos = new Vector2(0,-30),uiScale = 1.5},
            new () { type = "YanShiDiChi",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "CiYuanZhenJiGuan",showType = 0,uiOffsetPos = new Vector2(0,0),uiScale = 1.5},
            new () { type = "NiShuiSanQian",showType = 0,uiOffsetPos = new Vector2(0,0),uiScale = 1.5},
            new () { type = "HuoYanPingZhang",showType = 1,uiOffsetPos = new Vector2(0,-25),uiScale = 1.5},
            new () { type = "YanRongDiXinHuo",showType = 1,uiOffsetPos = new Vector2(0,-60),uiScale = 1.5},
            new () { type = "XuanFengMoFaZhen",showType = 1,uiOffsetPos = new Vector2(0,-25),uiScale = 1.5},
            new () { type = "ZhiMangGuangXianJing",showType = 1,uiOffsetPos = new Vector2(0,-40),uiScale = 1.5},
            new () { type = "ZhiZhuSi",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "BuLuoJiGuan",showType = 0,uiOffsetPos = new Vector2(0,-45),uiScale = 1.5},
            new () { type = "BuLuoYuanGuJiGuan",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "JinHuaShuiYue",showType = 0,uiOffsetPos = new Vector2(0,0),uiScale = 1.5},
            new () { type = "XianJing",showType = 1,uiOffsetPos = new Vector2(0,-10),uiScale = 1.5},
            new () { type = "MoYuZhiZe",showType = 1,uiOffsetPos = new Vector2(0,-10),uiScale = 1.5},
            new () { type = "BaGuaZhen",showType = 1,uiOffsetPos = new Vector2(-5,0),uiScale = 1.5},
            new () { type = "ChongTianHuo",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "FeiShaZouShi",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "ShanDian",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "FengDieHuanJing",showType = 1,uiOffsetPos = new Vector2(0,0),uiScale = 1.5},
            new () { type = "HongTianZhen",showType = 1,uiOffsetPos = new Vector2(0,-60),uiScale = 1.3},
            new () { type = "ShuiZhu",showType = 1,uiOffsetPos = new Vector2(0,-60),uiScale = 1.5},
            new () { type = "LingHuaZhen",showType = 1,uiOffsetPos = new Vector2(0,0),uiScale = 1.5},
            new () { type = "MoYuFuZhen",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "BingYanZhiXin",showType = 0,uiOffsetPos = new Vector2(0,-25),uiScale = 1},
            new () { type = "JianZhiLi",showType = 1,uiOffsetPos = new Vector2(0,-20),uiScale = 1.5},
            new () { type = "LiLiangQiangHua",showType = 0,uiOffsetPos = new Vector2(0,-10),uiScale = 1.8},
            new () { type = "ShengYuShu",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.25},
            new () { type = "AnZhiLi",showType = 1,uiOffsetPos = new Vector2(-5,-40),uiScale = 1.5},
            new () { type = "ShuiZhiLi",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "ShuiZhiDun",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "FaLaoHuDun",showType = 1,uiOffsetPos = new Vector2(0,-45),uiScale = 1.5},
            new () { type = "FaLaoHuFu",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "LingGuangZhen",showType = 0,uiOffsetPos = new Vector2(0,0),uiScale = 1.5},
            new () { type = "ShenLiBiYou",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "HongXi",showType = 0,uiOffsetPos = new Vector2(0,0),uiScale = 1.5},
            new () { type = "FengZhiLi",showType = 1,uiOffsetPos = new Vector2(0,-40),uiScale = 1.5},
            new () { type = "FengXiuShuFu",showType = 1,uiOffsetPos = new Vector2(0,-10),uiScale = 1.5},
            new () { type = "FeiLongZhiLi",showType = 1,uiOffsetPos = new Vector2(0,-40),uiScale = 1.2},
            new () { type = "HeiXuanFengZhen",showType = 1,uiOffsetPos = new Vector2(0,-20),uiScale = 1.2},
            new () { type = "HeiSeYinJiHongGuang",showType = 0,uiOffsetPos = new Vector2(0,-20),uiScale = 1.5},
            new () { type = "BaGuaHuan",showType = 0,uiOffsetPos = new Vector2(0,0),uiScale = 1},
            new () { type = "ZhiCai",showType = 1,uiOffsetPos = new Vector2(0,0),uiScale = 1},
            new () { type = "HuiLingShu",showType = 1,uiOffsetPos = new Vector2(0,-10),uiScale = 1.5},
            new () { type = "JiangLingXing",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "JinZhongZhao",showType = 1,uiOffsetPos = new Vector2(0,-45),uiScale = 1.5},
            new () { type = "LiLiangGuangHuan",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "NengLiangJiaChi",showType = 1,uiOffsetPos = new Vector2(0,-30),uiScale = 1.5},
            new () { type = "PoMoJia",showType = 1,uiOffsetPos = new Vector2(0,-20),uiScale = 1.5},
            new () { type = "LuZhang",showType = 0,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "ChuangSongTeXiao",showType = 1,uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "QianJin",showType = 0,uiOffsetPos = new Vector2(0,0),uiScale = 1.5},
            new () { type = "HouTui",showType = 0,uiOffsetPos = new Vector2(0,0),uiScale = 1.5},
            
        };
        
        /// <summary>
        /// One row per monster type, 30 rows with distinct type strings, all with showType 1.
        /// uiOffsetPos always has x 0 and y from -70 (RongRuJuShou) to -20. uiScale is mostly 1.5,
        /// with HeiNiuGuai at 2 and RongRuJuShou, YinSeQiBing and ZhaoHunShi between 1.2 and 1.3.
        /// </summary>
        public static List<MapMonsterConfig> monsterConfigs = new List<MapMonsterConfig>()
        {
            new () { type = "AnHeiHaiDao",showType = 1,offset = new Vector2(-94.5f, 5.5f),uiOffsetPos = new Vector2(0,-20),uiScale = 1.5},
            new () { type = "BaiGuQiShi",showType = 1,offset = new Vector2(-208.4f, 23.9f),uiOffsetPos = new Vector2(0,-55),uiScale = 1.5},
            new () { type = "BaiMeiXiong",showType = 1,offset = new Vector2(-60.1f, 0.0f),uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "CangBaoHuiLang",showType = 1,offset = new Vector2(-90.3f, -6.1f),uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "DiLing",showType = 1,offset = new Vector2(-69.5f, 5),uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "HanBingGuaiWu",showType = 1,offset = new Vector2(30, 55),uiOffsetPos = new Vector2(0,-35),uiScale = 1.5},
            new () { type = "HeiLingJiaoRen",showType = 1,offset = new Vector2(30, 40),uiOffsetPos = new Vector2(0,-40),uiScale = 1.5},
            new () { type = "HeiNiuGuai",showType = 1,offset = new Vector2(-40, 55),uiOffsetPos = new Vector2(0,-30),uiScale = 2},
            new () { type = "HeiXiongGuai",showType = 1,offset = new Vector2(-25, 46),uiOffsetPos = new Vector2(0,-30),uiScale = 1.5},
            new () { type = "HeiYouJing",showType = 1,offset = new Vector2(-120.1f, 6),uiOffsetPos = new Vector2(0,-45),uiScale = 1.5},
            new () { type = "HongSeBianFu",showType = 1,offset = new Vector2(-30, 75),uiOffsetPos = new Vector2(0,-20),uiScale = 1.5},
            new () { type = "HongYanZhanShi",showType = 1,offset = new Vector2(-135f, -35),uiOffsetPos = new Vector2(0,-40),uiScale = 1.5},
            new () { type = "JiJiaoChangBiYuan",showType = 1,offset = new Vector2(-140f, 12),uiOffsetPos = new Vector2(0,-40),uiScale = 1.5},
            new () { type = "JinJiaHeiNiu",showType = 1,offset = new Vector2(-57, 40),uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "KuShuJing",showType = 1,offset = new Vector2(-33, 35),uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "LaoDiJing",showType = 1,offset = new Vector2(-55, 10),uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "LvGuaiWu",showType = 1,offset = new Vector2(0, 35),uiOffsetPos = new Vector2(0,-30),uiScale = 1.5},
            new () { type = "MoHuaBeiJiXiong",showType = 1,offset = new Vector2(0, 44),uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "MuNaiYiSangShi",showType = 1,offset = new Vector2(-180, 3),uiOffsetPos = new Vector2(0,-40),uiScale = 1.5},
            new () { type = "PaXingShuiGuai",showType = 1,offset = new Vector2(-137f, 0.0f),uiOffsetPos = new Vector2(0,-50),uiScale = 1.5},
            new () { type = "RongRuJuShou",showType = 1,offset = new Vector2(-70.2f, 60.3f),uiOffsetPos = new Vector2(0,-70),uiScale = 1.2},
            new () { type = "ShuangFuGuai",showType = 1,offset = new Vector2(-76, 40),uiOffsetPos = new Vector2(0,-40),uiScale = 1.5},
            new () { type = "ShuMuKongLong",showType = 1,offset = new Vector2(-80, 20),uiOffsetPos = new Vector2(0,-40),uiScale = 1.5},
            new () { type = "SiJiaoXiYi",showType = 1,offset = new Vector2(0, 75),uiOffsetPos = new Vector2(0,-40),uiScale = 1.5},
            new () { type = "TeZhongKuLou",showType = 1,offset = new Vector2(-63, -12),uiOffsetPos = new Vector2(0,-60),uiScale = 1.5},
            new () { type = "WuGong",showType = 1,offset = new Vector2(-80, 60),uiOffsetPos = new Vector2(0,-40),uiScale = 1.5},
            new () { type = "YangTouGongShou",showType = 1,offset = new Vector2(-82, 30),uiOffsetPos = new Vector2(0,-60),uiScale = 1.5},
            new () { type = "YanJiangJuShou",showType = 1,offset = new Vector2(-82, 32),uiOffsetPos = new Vector2(0,-40),uiScale = 1.5},
            new () { type = "YinSeQiBing",showType = 1,offset = new Vector2(0, 62),uiOffsetPos = new Vector2(0,-50),uiScale = 1.3},
            new () { type = "ZhaoHunShi",showType = 1,offset = new Vector2(-96.9f, -46.3f),uiOffsetPos = new Vector2(0,-50),uiScale = 1.3},
        };

        #region 创世节单个盘古

        /// <summary>
        /// Layout of 109 slots, indices 0 to 108, where null means the slot is empty; the trailing
        /// comma after the last null adds no element. For example, the first filled slot is index 2
        /// (MuNaiYiSangShi), the last is index 107 (TeZhongKuLou), and QianJin sits at both 24 and
        /// 75. Inserting or removing a single null shifts every later index. Each of the 30 monster
        /// types appears exactly once, with effect 0. The other types carry effect -2, -1, 1 or 2,
        /// and several of them repeat (HouTui at 42 and 89, NengLiangJiaChi at 48 and 93).
        /// </summary>
        public static MapSingleEffectConfig panGuMapEffectConfig = new ()
        {
            pointConfigs = new List<MapSinglePointEffectConfig>()
            {
                null,null,new () { type = "MuNaiYiSangShi",effect = 0}
                ,null,null,new () { type = "JiJiaoChangBiYuan",effect = 0}
                ,null,null,new () { type = "HongYanZhanShi",effect = 0},
                null,new () { type = "HeiXiongGuai",effect = 0}
                ,null,null,new () { type = "LiLiangQiangHua",effect = -1},
                null,new () { type = "CangBaoHuiLang",effect = 0}
                ,null,null,new () { type = "JinJiaHeiNiu",effect = 0},
                null,new () { type = "RongRuJuShou",effect = 0},
                null,new () { type = "ZhaoHunShi",effect = 0},null,
                new () { type = "QianJin",effect = 1},
                new () { type = "LiLiangQiangHua",effect = -1},
                null,new () { type = "PaXingShuiGuai",effect = 0},
                null,null,null,new () { type = "WuGong",effect = 0},
                null,null,new () { type = "LaoDiJing",effect = 0},
                null,new(){type = "ZhiCai",effect = -1},
                new () { type = "HongSeBianFu",effect = 0},
                null,null,new () { type = "BaiMeiXiong",effect = 0},
                null,new () { type = "HouTui",effect = -1},
                null,new () { type = "MoYuZhiZe",effect = -2},
                new () { type = "ShuiZhiDun",effect = 1},
                null,null,new () { type = "NengLiangJiaChi",effect = 2},
                new () { type = "SiJiaoXiYi",effect = 0},
                null,null,null,null,null,new () { type = "HeiYouJing",effect = 0},
                null,new () { type = "YanRongDiXinHuo",effect = -2},null,
                null,new () { type = "BaiGuQiShi",effect = 0},null,
                new () { type = "PoMoJia",effect = -1},
                new () { type = "AnHeiHaiDao",effect = 0},null,
                new () { type = "ShuMuKongLong",effect = 0},null,
                null,new () { type = "DiLing",effect = 0},
                null,null,null,
                new () { type = "AnZhiLi",effect = 1},
                new () { type = "HeiNiuGuai",effect = 0},
                null,new () { type = "QianJin",effect = 1},
                new () { type = "ShuangFuGuai",effect = 0},
                null,new () { type = "LvGuaiWu",effect = 0},
                null,new () { type = "MoHuaBeiJiXiong",effect = 0},
                null,null,null,
                new () { type = "HeiLingJiaoRen",effect = 0},
                null,new () { type = "YinSeQiBing",effect = 0},
                null,null,
                new () { type = "HouTui",effect = -1},
                null,null,new () { type = "YangTouGongShou",effect = 0},
                new () { type = "NengLiangJiaChi",effect = 2},
                null,new () { type = "YanJiangJuShou",effect = 0},
                null,null,new () { type = "LiLiangGuangHuan",effect = -1},
                null,new () { type = "KuShuJing",effect = 0},null,
                new () { type = "HanBingGuaiWu",effect = 0},
                null,null,null,null,
                new () { type = "TeZhongKuLou",effect = 0},
                null,
            }
        };

        /// <summary>
        /// Both elements refer to the same MapSingleEffectConfig object, so a change made through
        /// index 0 also shows through index 1. This initializer has to stay below
        /// panGuMapEffectConfig: static initializers run top to bottom, and placed above it, the
        /// list would capture two nulls.
        /// </summary>
        public static List<MapSingleEffectConfig> singleMapEffectConfigs = new()
        {
            panGuMapEffectConfig,
            panGuMapEffectConfig,
        };

        #endregion
        
    }
    
    /// <summary>
    /// Holds the slot layout for one map entry of singleMapEffectConfigs.
    /// </summary>
    public class MapSingleEffectConfig
    {
        /// <summary>
        /// A slot's position is its list index, so the list must not be sorted or compacted; a null
        /// element is a valid empty slot, and readers must check for it before using type or
        /// effect.
        /// </summary>
        public List<MapSinglePointEffectConfig> pointConfigs;
    }

    /// <summary>
    /// Contents of one filled slot: which type stands there and its integer effect.
    /// </summary>
    public class MapSinglePointEffectConfig
    {
        /// <summary>
        /// Matches the type string of a row in monsterConfigs or singleEffectShowTypeConfigs; the
        /// tables above use exact spellings with case, such as "LiLiangQiangHua".
        /// </summary>
        public string type;
        /// <summary>
        /// The shown layout uses 0 for every monster type and one of -2, -1, 1 or 2 for every other
        /// type.
        /// </summary>
        public int effect;
    }

    /// <summary>
    /// Display row for a monster type; compared with the effect rows it adds offset, which varies
    /// from monster to monster.
    /// </summary>
    public class MapMonsterConfig
    {
        /// <summary>
        /// Key that links this row to the type strings used in the slot layout; no two rows in
        /// monsterConfigs share one.
        /// </summary>
        public string type;
        public int showType;//0== 圆心在图片中心点 1== 圆心在图片10像素以下的区域 
        
        /// <summary>
        /// Per-monster Vector2 set separately from uiOffsetPos; the shown values run from -208.4
        /// (BaiGuQiShi) to 30 in x and from -46.3 (ZhaoHunShi) to 75 in y.
        /// </summary>
        public Vector2 offset;
        /// <summary>
        /// Separate from offset; in monsterConfigs only y varies, and it is always negative.
        /// </summary>
        public Vector2 uiOffsetPos;
        /// <summary>
        /// Declared as double, so integer literals such as the 2 for HeiNiuGuai convert implicitly;
        /// shown values lie between 1.2 and 2.
        /// </summary>
        public double uiScale;
    }
}
