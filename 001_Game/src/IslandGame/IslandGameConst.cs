/*
 * Static configuration tables for the island game: hex color strings, a scale value,
 * event-detail-to-effect links, per-effect display settings and three per-map effect layouts. The
 * effect type strings tie them together: MapEffectManager looks for a scene child named Eff_ plus
 * the type, and MapEffect.SetEffectType looks the same string up in effectShowTypeConfigs, so a
 * name must match exactly, case included. Every field is a public mutable static rather than const
 * or readonly, so a change made at runtime is seen by every reader.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.IslandGame
{
    public class IslandGameConst
    {
        /// <summary>
        /// Colors in #RRGGBB form. Being static fields rather than constants, they can't be used in
        /// attribute arguments, switch labels or other constant expressions, and any assignment
        /// replaces them for every later reader.
        /// </summary>
        public static string LogYellowColor = "#FFAD00";
        public static string LogGreenColor = "#1AFF00";
        public static string LogRedColor = "#FF3535";
        /// <summary>
        /// A float held as a mutable static; every reader sees the current value, so reassigning it
        /// at runtime changes all later uses at once.
        /// </summary>
        public static float MapScale = 1.5f;

        /// <summary>
        /// Links event detail ids 51 to 54 to effect type names. All four names also appear in
        /// effectShowTypeConfigs, so effects built for them find display settings there. Looking an
        /// id up with List.Find returns the first match, so a duplicated id would hide the later
        /// entry.
        /// </summary>
        public static List<EventDetailConfig> eventDetailConfigs=new List<EventDetailConfig>()
        {
            new EventDetailConfig(){
             // The object initializers set only detailId and effectType; any other member of
             // EventDetailConfig keeps its class default.
             detailId=51,
             effectType="XuanFengMoFaZhen",
            },
            new EventDetailConfig(){
             detailId=52,
             effectType="BuLuoYuanGuJiGuan",
            },
            new EventDetailConfig(){
             detailId=53,
             effectType="HongXi",
            },
            new EventDetailConfig(){
             detailId=54,
             effectType="CiYuanZhenJiGuan",
            },
        };

        /// <summary>
        /// Per-type display settings, found by MapEffect.SetEffectType with List.Find on type, a
        /// linear first-match search using exact string equality. Of these fields, SetEffectType
        /// reads only direction: any value other than Direction.Noraml makes the effect's loop
        /// count 2 or 4. The entries that set direction to 1 are also the only ones that set
        /// offset; the rest leave both at the class defaults. Every type named in the three map
        /// layouts below has an entry here, so removing one would leave SetEffectType without a
        /// config for a type a map still uses.
        /// </summary>
        public static List<EffectShowTypeConfig> effectShowTypeConfigs = new List<EffectShowTypeConfig>()
        {
            new EffectShowTypeConfig(){
                // Worked trace for a direction entry such as DuXie, which sets direction 1: with
                // the 1.7 s play time and a 0.5 s animation, 1.7 / 0.5 = 3.4 rounds to 3 loops,
                // which is then raised to 4. uiScale is 1.5 in most entries, with 1, 1.2, 1.25,
                // 1.3, 1.8 and 2 on a few; showType takes 0, 1 or 2 here, and only DiYuZhiMen uses
                // 2.
                type = "BingLin",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type ="BingYan",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="GuGuaiYaoFeng",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="DiYuZhiMen",
                showType=2,
                uiOffsetPos=new Vector2(0,-30),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="YanShiDiChi",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="CiYuanZhenJiGuan",
                showType=0,
                uiOffsetPos=new Vector2(0,0),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="NiShuiSanQian",
                showType=0,
                uiOffsetPos=new Vector2(0,0),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="HuoYanPingZhang",
                showType=1,
                uiOffsetPos=new Vector2(0,-25),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="YanRongDiXinHuo",
                showType=1,
                uiOffsetPos=new Vector2(0,-60),
                uiScale=1.5f
            },new EffectShowTypeConfig(){
                type="XuanFengMoFaZhen",
                showType=1,
                uiOffsetPos=new Vector2(0,-25),
                uiScale=1.5f
            },new EffectShowTypeConfig(){
                type="ZhiMangGuangXianJing",
                showType=1,
                uiOffsetPos=new Vector2(0,-40),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="ZhiZhuSi",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="BuLuoJiGuan",
                showType=0,
                uiOffsetPos=new Vector2(0,-45),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="BuLuoYuanGuJiGuan",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="JinHuaShuiYue",
                showType=0,
                uiOffsetPos=new Vector2(0,0),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="XianJing",
                showType=1,
                uiOffsetPos=new Vector2(0,-10),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="MoYuZhiZe",
                showType=1,
                uiOffsetPos=new Vector2(0,-10),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="BaGuaZhen",
                showType=1,
                uiOffsetPos=new Vector2(-5,0),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="ChongTianHuo",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },new EffectShowTypeConfig(){
                type="FeiShaZouShi",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },new EffectShowTypeConfig(){
                type="ShanDian",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="FengDieHuanJing",
                showType=1,
                uiOffsetPos=new Vector2(0,0),
                uiScale=1.5f
            },new EffectShowTypeConfig(){
                type="HongTianZhen",
                showType=1,
                uiOffsetPos=new Vector2(0,-60),
                uiScale=1.3f
            },
            new EffectShowTypeConfig(){
                type="ShuiZhu",
                showType=1,
                uiOffsetPos=new Vector2(0,-60),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="LingHuaZhen",
                showType=1,
                uiOffsetPos=new Vector2(0,0),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="MoYuFuZhen",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="XianRenQiu",
                showType=1,
                direction = 1, 
                offset=new Vector2(-54.5f,5.5f),
                uiOffsetPos=new Vector2(50,-20),
                uiScale=1.5f
            },
                new EffectShowTypeConfig(){
                type="YuanShiRen",
                showType=1,
                direction = 1,
                offset=new Vector2(-67.4f, 53.9f),
                uiOffsetPos=new Vector2(50,-85),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="ShiJiuHuXian",
                showType=1,
                direction = 1,
                offset=new Vector2(-60.1f, 00f),
                uiOffsetPos=new Vector2(50,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="DaLiXiong",
                showType=1,
                direction = 1,
                offset=new Vector2(-52.3f, 24.1f),
                uiOffsetPos=new Vector2(60,-50),
                uiScale=1.5f
            },
                new EffectShowTypeConfig(){
                type="DaJiaoNiu",
                showType=1,
                direction = 1,
                offset=new Vector2(-69.5f, 5f),
                uiOffsetPos=new Vector2(80,-50),
                uiScale=1.5f
            },
                new EffectShowTypeConfig(){
                type="YouMingQiShi",
                showType=1,
                direction = 1,
                offset=new Vector2(-43.2f, 22.3f),
                uiOffsetPos=new Vector2(40,-35),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="EMoLingDi",
                showType=1,
                direction = 1,
                offset=new Vector2(-46.8f, 21.2f),
                uiOffsetPos=new Vector2(60,-40),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="DuXie",
                showType=1,
                direction = 1,
                offset=new Vector2(-35.9f, 18.1f),
                uiOffsetPos=new Vector2(70,-50),
                uiScale=2f
            },
            new EffectShowTypeConfig(){
                type="LiuXingChuiYeZhu",
                showType=1,
                direction = 1,
                offset=new Vector2(-53.9f, 23f),
                uiOffsetPos=new Vector2(65,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="BaiSeQiShi",
                showType=1,
                direction = 1,
                offset=new Vector2(-82.1f, -3.9f),
                uiOffsetPos=new Vector2(70,-45),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="DaoZei",
                showType=1,
                direction = 1,
                offset=new Vector2(-83f, 00),
                uiOffsetPos=new Vector2(70,-20),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="ShiTouRen",
                showType=1,
                direction = 1,
                offset=new Vector2(-34.9f, 13.7f),
                uiOffsetPos=new Vector2(20,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="ShenShouYingRu",
                showType=1,
                direction = 1,
                offset=new Vector2(-45f, 24f),
                uiOffsetPos=new Vector2(50,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="HongJiao",
                showType=1,
                direction = 1,
                offset=new Vector2(-47f, 20f),
                uiOffsetPos=new Vector2(70,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="HongPaoShuShi",
                showType=1,
                direction = 1,
                offset=new Vector2(-33f,15f),
                uiOffsetPos=new Vector2(50,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="YangJiaoEMo",
                showType=1,
                direction = 1,
                offset=new Vector2(-45f,0),
                uiOffsetPos=new Vector2(50,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="MoGuYao",
                showType=1,
                direction = 1,
                offset=new Vector2(-47,18),
                uiOffsetPos=new Vector2(50,-40),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="BianFuGuai",
                showType=1,
                direction = 1,
                offset=new Vector2(-47,9),
                uiOffsetPos=new Vector2(50,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="BuLuoHuWeiZhang",
                showType=1,
                direction = 1,
                offset=new Vector2(-34,13),
                uiOffsetPos=new Vector2(50,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="YeRen",
                showType=1,
                direction = 1,
                offset=new Vector2(-50,13),
                uiOffsetPos=new Vector2(50,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="YeRenShiQiu",
                showType=1,
                direction = 1,
                offset=new Vector2(-100,60),
                uiOffsetPos=new Vector2(70,-70),
                uiScale=1.2f
            },
                new EffectShowTypeConfig(){
                type="YeZhuTuFu",
                showType=1,
                direction = 1,
                offset=new Vector2(-76,40),
                uiOffsetPos=new Vector2(80,-70),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="JinTongSengRen",
                showType=1,
                direction = 1,
                offset=new Vector2(-111,-39),
                uiOffsetPos=new Vector2(110,40),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="LianDaoShaShou",
                showType=1,
                direction = 1,
                offset=new Vector2(-91,46),
                uiOffsetPos=new Vector2(105,-70),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="XueRen",
                showType=1,
                direction = 1,
                offset=new Vector2(-63,24),
                uiOffsetPos=new Vector2(70,-60),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="KuLouSengRen",
                showType=1,
                direction = 1,
                offset=new Vector2(-30,40),
                uiOffsetPos=new Vector2(80,-70),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="KuLouQiangShou",
                showType=1,
                direction = 1,
                offset=new Vector2(-82,30),
                uiOffsetPos=new Vector2(80,-80),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="YingShenRen",
                showType=1,
                direction = 1,
                offset=new Vector2(-42,52),
                uiOffsetPos=new Vector2(50,-70),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="HuangJinJuRen",
                showType=1,
                direction = 1,
                offset=new Vector2(-62,00),
                uiOffsetPos=new Vector2(70,-50),
                uiScale=1.3f
            },
            new EffectShowTypeConfig(){
                type="BingYanZhiXin",
                showType=0,
                uiOffsetPos=new Vector2(0,-25),
                uiScale=1f
            },
            new EffectShowTypeConfig(){
                type="JianZhiLi",
                showType=1,
                uiOffsetPos=new Vector2(0,-20),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="LiLiangQiangHua",
                showType=0,
                uiOffsetPos=new Vector2(0,-10),
                uiScale=1.8f
            },
            new EffectShowTypeConfig(){
                type="ShengYuShu",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.25f
            },
            new EffectShowTypeConfig(){
                type="AnZhiLi",
                showType=1,
                uiOffsetPos=new Vector2(-5,-40),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="ShuiZhiLi",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="ShuiZhiDun",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f

            },
            new EffectShowTypeConfig(){
                type="FaLaoHuDun",
                showType=1,
                uiOffsetPos=new Vector2(0,-45),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="FaLaoHuFu",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="LingGuangZhen",
                showType=0,
                uiOffsetPos=new Vector2(0,0),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="ShenLiBiYou",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="HongXi",
                showType=0,
                uiOffsetPos=new Vector2(0,0),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="FengZhiLi",
                showType=1,
                uiOffsetPos=new Vector2(0,-40),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="FengXiuShuFu",
                showType=1,
                uiOffsetPos=new Vector2(0,-10),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="FeiLongZhiLi",
                showType=1,
                uiOffsetPos=new Vector2(0,-40),
                uiScale=1.2f
            },
            new EffectShowTypeConfig(){
                type="HeiXuanFengZhen",
                showType=1,
                uiOffsetPos=new Vector2(0,-20),
                uiScale=1.2f
            },
            new EffectShowTypeConfig(){
                type="HeiSeYinJiHongGuang",
                showType=0,
                uiOffsetPos=new Vector2(0,-20),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="BaGuaHuan",
                showType=0,
                uiOffsetPos=new Vector2(0,00),
                uiScale=1f
            },
            new EffectShowTypeConfig(){
                type="HuiLingShu",
                showType=1,
                uiOffsetPos=new Vector2(0,-10),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="JiangLingXing",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="JinZhongZhao",
                showType=1,
                uiOffsetPos=new Vector2(0,-45),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="LiLiangGuangHuan",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="NengLiangJiaChi",
                showType=1,
                uiOffsetPos=new Vector2(0,-30),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="PoMoJia",
                showType=1,
                uiOffsetPos=new Vector2(0,-20),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="LuZhang",
                showType=0,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },
            new EffectShowTypeConfig(){
                type="ChuangSongTeXiao",
                showType=1,
                uiOffsetPos=new Vector2(0,-50),
                uiScale=1.5f
            },

        };

        /// <summary>
        /// Effect layout for one map. pointConfigs is a plain array, so null slots keep every later
        /// entry at its index, and adding or removing any element shifts all later indices for
        /// whatever reads the array by position. Each non-null slot names an effect type and an
        /// effect of 1 or -1. A type can fill several slots, as DiYuZhiMen and ShuiZhiLi do here,
        /// and MapEffectManager clones an extra instance when the first is already in use. Slot 0
        /// is null in all three layouts.
        /// </summary>
        public static MapEffectConfig taoHuaMapEffectConfig = new MapEffectConfig()
        {
            pointConfigs=new MapPointEffectConfig[]
            {
                null,null,null,new MapPointEffectConfig(){
                    type="ShanDian",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="FengDieHuanJing",
                    effect=1
                },new MapPointEffectConfig(){
                    type="JinHuaShuiYue",
                    effect=-1
                },null,null,null,new MapPointEffectConfig(){
                    type="BingLin",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="ShiTouRen",
                    effect=-1
                },null,null,new MapPointEffectConfig(){
                    type="BianFuGuai",
                    effect=-1
                },
                new MapPointEffectConfig(){
                    type="FengXiuShuFu",
                    effect=-1
                },null,null,null,
                new MapPointEffectConfig(){
                    type="JinZhongZhao",
                    effect=1
                },new MapPointEffectConfig(){
                    type="HuiLingShu",
                    effect=1
                },null,null,
                new MapPointEffectConfig(){
                    type="ZhiZhuSi",
                    effect=-1
                },null,
                new MapPointEffectConfig(){
                    type="ShenShouYingRu",
                    effect=-1
                },null,
                new MapPointEffectConfig(){
                    type="DiYuZhiMen",
                    effect=1
                },new MapPointEffectConfig(){
                    type="ShuiZhiLi",
                    effect=1
                },new MapPointEffectConfig(){
                    type="HongJiao",
                    effect=-1
                },null,null,null,
                new MapPointEffectConfig(){
                    type="LingGuangZhen",
                    effect=1
                },new MapPointEffectConfig(){
                    type="KuLouQiangShou",
                    effect=-1
                },null,null,
                new MapPointEffectConfig(){
                    type="BingYanZhiXin",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="NiShuiSanQian",
                    effect=1
                },new MapPointEffectConfig(){
                    type="JiangLingXing",
                    effect=1
                },null,
                new MapPointEffectConfig(){
                    type="DiYuZhiMen",
                    effect=1
                },new MapPointEffectConfig(){
                    type="KuLouSengRen",
                    effect=-1
                },null,new MapPointEffectConfig(){
                    type="BingYan",
                    effect=-1
                },null,null,null,
                new MapPointEffectConfig(){
                    type="ShuiZhiLi",
                    effect=1
                },null,new MapPointEffectConfig(){
                    type="YangJiaoEMo",
                    effect=-1
                },null,null,new MapPointEffectConfig(){
                    type="MoYuZhiZe",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="HeiSeYinJiHongGuang",
                    effect=1
                },null,new MapPointEffectConfig(){
                    type="DaLiXiong",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="LingHuaZhen",
                    effect=1
                },null,null,new MapPointEffectConfig(){
                    type="AnZhiLi",
                    effect=1
                },null,new MapPointEffectConfig(){
                    type="HeiXuanFengZhen",
                    effect=-1
                },null,new MapPointEffectConfig(){
                    type="XianRenQiu",
                    effect=-1
                },null,null,
                new MapPointEffectConfig(){
                    type="GuGuaiYaoFeng",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="JinTongSengRen",
                    effect=-1
                },null,null,
                new MapPointEffectConfig(){
                    type="BaGuaZhen",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="ZhiMangGuangXianJing",
                    effect=1
                },null,null,
                new MapPointEffectConfig(){
                    type="BaGuaHuan",
                    effect=1
                },new MapPointEffectConfig(){
                    type="YanRongDiXinHuo",
                    effect=-1
                },null,null,
                new MapPointEffectConfig(){
                    type="LiLiangQiangHua",
                    effect=1
                },new MapPointEffectConfig(){
                    type="YeZhuTuFu",
                    effect=-1
                },null,
                new MapPointEffectConfig(){
                    type="FaLaoHuDun",
                    effect=1
                },null,null,
                new MapPointEffectConfig(){
                    type="HongTianZhen",
                    effect=1
                },new MapPointEffectConfig(){
                    type="YeRenShiQiu",
                    effect=-1
                },null,null,null,
                new MapPointEffectConfig(){
                    type="FaLaoHuFu",
                    effect=1
                },new MapPointEffectConfig(){
                    type="XianJing",
                    effect=-1
                },null,null,
                new MapPointEffectConfig(){
                    type="DuXie",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="ShiJiuHuXian",
                    effect=-1
                },null,null,null,null,
                new MapPointEffectConfig(){
                    type="ShenLiBiYou",
                    effect=1
                },new MapPointEffectConfig(){
                    type="DaJiaoNiu",
                    effect=-1
                },null,null,null,
                new MapPointEffectConfig(){
                    type="MoYuFuZhen",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="EMoLingDi",
                    effect=-1
                },null,null,null
            }
        };

        /// <summary>
        /// The sign belongs to the slot, not the type: LingGuangZhen is 1 in taoHua and baoZang but
        /// -1 here, and BingYanZhiXin is 1 here but -1 in the other two, so a sign can't be derived
        /// from the type name alone. DiYuZhiMen and ShuiZhiLi again fill two slots each, and every
        /// type named here has an entry in effectShowTypeConfigs.
        /// </summary>
        public static MapEffectConfig panGuMapEffectConfig = new MapEffectConfig()
        {
            pointConfigs=new MapPointEffectConfig[]
            {
                null,null,new MapPointEffectConfig(){
                    type="BuLuoHuWeiZhang",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="FengZhiLi",
                    effect=1
                },null,null,new MapPointEffectConfig(){
                    type="JinHuaShuiYue",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="BingLin",
                    effect=-1
                },null,null,new MapPointEffectConfig(){
                    type="ShiTouRen",
                    effect=-1
                },null,null,new MapPointEffectConfig(){
                    type="ShuiZhiLi",
                    effect=1
                },new MapPointEffectConfig(){
                    type="LingGuangZhen",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="YanShiDiChi",
                    effect=-1
                },null,null,new MapPointEffectConfig(){
                    type="FengXiuShuFu",
                    effect=-1
                },null,null,new MapPointEffectConfig(){
                    type="DiYuZhiMen",
                    effect=1
                },new MapPointEffectConfig(){
                    type="ZhiZhuSi",
                    effect=-1
                },null,null,new MapPointEffectConfig(){
                    type="YeRenShiQiu",
                    effect=-1
                },null,new MapPointEffectConfig(){
                    type="DaLiXiong",
                    effect=-1
                },null,null,new MapPointEffectConfig(){
                    type="BingYan",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="ShenShouYingRu",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="BingYanZhiXin",
                    effect=1
                },null,null,new MapPointEffectConfig(){
                    type="DiYuZhiMen",
                    effect=1
                },new MapPointEffectConfig(){
                    type="HongJiao",
                    effect=-1
                },null,new MapPointEffectConfig(){
                    type="NiShuiSanQian",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="ShuiZhiLi",
                    effect=1
                },new MapPointEffectConfig(){
                    type="YangJiaoEMo",
                    effect=-1
                },null,null,new MapPointEffectConfig(){
                    type="KuLouSengRen",
                    effect=-1
                },null,null,
                new MapPointEffectConfig(){
                    type="YeRen",
                    effect=-1
                },null,null,
                new MapPointEffectConfig(){
                    type="HeiXuanFengZhen",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="MoYuZhiZe",
                    effect=-1
                },null,null,
                new MapPointEffectConfig(){
                    type="HeiSeYinJiHongGuang",
                    effect=-1
                },null,
                new MapPointEffectConfig(){
                    type="FeiLongZhiLi",
                    effect=1
                },
                new MapPointEffectConfig(){
                    type="FaLaoHuFu",
                    effect=1
                },null,null,
                new MapPointEffectConfig(){
                    type="AnZhiLi",
                    effect=1
                },
                new MapPointEffectConfig(){
                    type="BaiSeQiShi",
                    effect=-1
                },null,
                new MapPointEffectConfig(){
                    type="LiLiangQiangHua",
                    effect=1
                },new MapPointEffectConfig(){
                    type="XianRenQiu",
                    effect=-1
                },null,null,new MapPointEffectConfig(){
                    type="GuGuaiYaoFeng",
                    effect=-1
                },null,null,null,new MapPointEffectConfig(){
                    type="FaLaoHuDun",
                    effect=1
                },new MapPointEffectConfig(){
                    type="ZhiMangGuangXianJing",
                    effect=1
                },null,new MapPointEffectConfig(){
                    type="DuXie",
                    effect=-1
                },null,new MapPointEffectConfig(){
                    type="YanRongDiXinHuo",
                    effect=-1
                },null,null,null,new MapPointEffectConfig(){
                    type="YeZhuTuFu",
                    effect=-1
                },null,null,
                new MapPointEffectConfig(){
                    type="HuoYanPingZhang",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="YuanShiRen",
                    effect=-1
                },null,new MapPointEffectConfig(){
                    type="BianFuGuai",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="ShengYuShu",
                    effect=1
                },null,null,null,new MapPointEffectConfig(){
                    type="XianJing",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="ShenLiBiYou",
                    effect=1
                },null,null,new MapPointEffectConfig(){
                    type="DaJiaoNiu",
                    effect=-1
                },null,null,null,new MapPointEffectConfig(){
                    type="MoGuYao",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="JianZhiLi",
                    effect=1
                },null,null,null,new MapPointEffectConfig(){
                    type="BuLuoJiGuan",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="EMoLingDi",
                    effect=-1
                },null,null,null,null
            }
        };
        /// <summary>
        /// Here DiYuZhiMen and LiLiangQiangHua each fill two slots. HongTianZhen is -1 here but 1
        /// in taoHua, and NiShuiSanQian is -1 here and in panGu but 1 in taoHua. As in the other
        /// layouts, every type named has an entry in effectShowTypeConfigs.
        /// </summary>
        public static MapEffectConfig baoZangMapEffectConfig = new MapEffectConfig()
        {
            pointConfigs=new MapPointEffectConfig[]
            {
                null,null,new MapPointEffectConfig(){
                    type="ShanDian",
                    effect=-1
                },
                new MapPointEffectConfig(){
                    type="ShenLiBiYou",
                    effect=1
                },null,new MapPointEffectConfig(){
                    type="JinHuaShuiYue",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="YouMingQiShi",
                    effect=-1
                },null,null,new MapPointEffectConfig(){
                    type="LingHuaZhen",
                    effect=1
                },new MapPointEffectConfig(){
                    type="PoMoJia",
                    effect=1
                },null,null,null,new MapPointEffectConfig(){
                    type="ChongTianHuo",
                    effect=-1
                },null,null,null,new MapPointEffectConfig(){
                    type="FengXiuShuFu",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="HongPaoShuShi",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="ShengYuShu",
                    effect=1
                },null,new MapPointEffectConfig(){
                    type="YanShiDiChi",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="ZhiZhuSi",
                    effect=-1
                },null,new MapPointEffectConfig(){
                    type="DiYuZhiMen",
                    effect=1
                },null,new MapPointEffectConfig(){
                    type="ShenShouYingRu",
                    effect=-1
                },null,
                new MapPointEffectConfig(){
                    type="HongJiao",
                    effect=-1
                },null,null,
                new MapPointEffectConfig(){
                    type="BingYanZhiXin",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="HeiSeYinJiHongGuang",
                    effect=1
                },null,null,
                new MapPointEffectConfig(){
                    type="LingGuangZhen",
                    effect=1
                },null,new MapPointEffectConfig(){
                    type="NiShuiSanQian",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="ShuiZhiLi",
                    effect=1
                },new MapPointEffectConfig(){
                    type="DiYuZhiMen",
                    effect=1
                },null,null,new MapPointEffectConfig(){
                    type="DaoZei",
                    effect=-1
                },null,new MapPointEffectConfig(){
                    type="ShuiZhu",
                    effect=-1
                },null,null,
                new MapPointEffectConfig(){
                    type="LiLiangQiangHua",
                    effect=1
                },new MapPointEffectConfig(){
                    type="FeiShaZouShi",
                    effect=-1
                },null,null,null,
                new MapPointEffectConfig(){
                    type="HuangJinJuRen",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="HuiLingShu",
                    effect=1
                },null,null,null,null,
                new MapPointEffectConfig(){
                    type="GuGuaiYaoFeng",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="BaiSeQiShi",
                    effect=-1
                },null,null,
                new MapPointEffectConfig(){
                    type="XianRenQiu",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="YeZhuTuFu",
                    effect=-1
                },null,
                new MapPointEffectConfig(){
                    type="AnZhiLi",
                    effect=1
                },null,null,
                new MapPointEffectConfig(){
                    type="DaLiXiong",
                    effect=-1
                },null,
                new MapPointEffectConfig(){
                    type="ZhiMangGuangXianJing",
                    effect=1
                },null,null,null,new MapPointEffectConfig(){
                    type="YanRongDiXinHuo",
                    effect=-1
                },null,new MapPointEffectConfig(){
                    type="MoGuYao",
                    effect=-1
                },
                new MapPointEffectConfig(){
                    type="LiLiangQiangHua",
                    effect=1
                },null,null,new MapPointEffectConfig(){
                    type="HongTianZhen",
                    effect=-1
                },null,new MapPointEffectConfig(){
                    type="ShiJiuHuXian",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="MoYuZhiZe",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="JianZhiLi",
                    effect=1
                },null,null,new MapPointEffectConfig(){
                    type="YeRenShiQiu",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="LianDaoShaShou",
                    effect=-1
                },new MapPointEffectConfig(){
                    type="XianJing",
                    effect=-1
                },null,null,new MapPointEffectConfig(){
                    type="DuXie",
                    effect=-1
                },null,null,new MapPointEffectConfig(){
                    type="NengLiangJiaChi",
                    effect=1
                },null,null,new MapPointEffectConfig(){
                    type="DaJiaoNiu",
                    effect=-1
                },null,null,null,new MapPointEffectConfig(){
                    type="BuLuoJiGuan",
                    effect=-1
                },
                new MapPointEffectConfig(){
                    type="YingShenRen",
                    effect=-1
                },null,null,null,null
            }
        };

        /// <summary>
        /// Index 0 is baoZang, 1 panGu and 2 taoHua, the reverse of declaration order, so anything
        /// indexing this array gets that order. Static field initializers run in textual order, so
        /// this line has to stay below the three layouts; moved above them, it would capture three
        /// nulls. The array holds the same objects as the named fields, so an edit made through
        /// either is seen through both.
        /// </summary>
        public static MapEffectConfig[] mapEffectConfigs=new MapEffectConfig[]{ baoZangMapEffectConfig,panGuMapEffectConfig,taoHuaMapEffectConfig};
    }

}
