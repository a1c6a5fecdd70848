/*
 * Maps item ids to texture path strings for the game's icons. Fixed arrays hold ready-made paths.
 * Each Get method builds a path by formatting a folder prefix with the id, usually offset by a
 * base number. GetItemIconPath picks one of those methods by item source id, using a table built
 * on first use. GetItemIconScale likewise builds a per-source scale table on first use and falls
 * back to 1.0 for sources it does not list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Common
{

    public class IconUtil
    {
        /// <summary>
        /// Stays null until the first GetItemIconScale call fills it, and is keyed by the same item
        /// source id that GetItemIconPath uses.
        /// </summary>
        public static Dictionary<int, float> itemIconScales;
        /// <summary>
        /// 饲料Icon
        /// </summary>
        public static string dogFoodIcon = "Textures/IconDog/600000";

        /// <summary>
        /// 狗Icon
        /// </summary>
        public static string[] dogIcons = new string[] { "Textures/IconDog/600001", "Textures/IconDog/600002", "Textures/IconDog/600003", "Textures/IconDog/600004", "Textures/IconDog/600005", "Textures/IconDog/600006", "Textures/IconDog/600007", "Textures/IconDog/600008", "Textures/IconDog/600009", "Textures/IconDog/600010" };

        /// <summary>
        /// 红包Icon
        /// </summary>
        public static string[] redpacketIcons = new string[] { "Textures/IconRedpacket/900001", "Textures/IconRedpacket/900002", "Textures/IconRedpacket/900003", "Textures/IconRedpacket/900004", "Textures/IconRedpacket/900005", "Textures/IconRedpacket/900006", "Textures/IconRedpacket/900007", "Textures/IconRedpacket/900008" };

        /// <summary>
        /// 花币Icon
        /// </summary>
        public static string[] coinIcons = new string[] { "Textures/IconCoin/1", "Textures/IconCoin/2", "Textures/IconCoin/3", "Textures/IconCoin/4", "Textures/IconCoin/5", "Textures/IconCoin/6", "Textures/IconCoin/7", "Textures/IconCoin/8", "Textures/IconCoin/9", "Textures/IconCoin/10" };

        /// <summary>
        /// 花钻Icon
        /// </summary>
        public static string[] redStoneIcons = new string[] { "Textures/IconRedstone/1", "Textures/IconRedstone/2", "Textures/IconRedstone/3", "Textures/IconRedstone/4", "Textures/IconRedstone/5", "Textures/IconRedstone/6", "Textures/IconRedstone/7", "Textures/IconRedstone/8", "Textures/IconRedstone/9", "Textures/IconRedstone/10" };

        /// <summary>
        /// 实物Icon
        /// </summary>
        public static string[] realProductIcons = new string[] { "Textures/IconRealproduct/10", "Textures/IconRealproduct/20", "Textures/IconRealproduct/30", "Textures/IconRealproduct/50", "Textures/IconRealproduct/100" };

        /// <summary>
        /// 狗Icon
        /// </summary>
        public static string GetDogIcon(int itemId)
        {
            // The +1 and -1 cancel, so the result is 600000 + itemId: itemId 3 gives
            // "Textures/IconDog/600003", which matches the dogIcons entries for ids 1 to 10.
            return string.Format("Textures/IconDog/{0}", 600000 + 1 + itemId - 1);
        }
        /// <summary>
        /// 红包Icon
        /// </summary>
        public static string GetRedPacketIcons(int index)
        {
            // Adds index straight onto 900000, giving the same path as GetRedpacketIcon for the
            // same number; index 2 gives "Textures/IconRedpacket/900002".
            return string.Format("Textures/IconRedpacket/{0}", 900000 + index);
        }
        /// <summary>
        /// 红包Icon
        /// </summary>
        public static string GetRedpacketIcon(int itemId)
        {
            return string.Format("Textures/IconRedpacket/{0}", 900000 + 1 + itemId - 1);
        }
        /// <summary>
        /// 花币Icon
        /// </summary>
        public static string GetCoinIcon(int itemId)
        {
            // 1 + itemId - 1 is just itemId, so itemId 4 yields "Textures/IconCoin/4", the fourth
            // entry of coinIcons.
            return string.Format("Textures/IconCoin/{0}", 1 + itemId - 1);
        }
        /// <summary>
        /// 花币大Icon [201809285]
        /// </summary>
        public static string GetCurrencyIcon(int itemId)
        {
            // Uses itemId unchanged, with no base offset; GetItemIconPath routes source 4 here.
            return string.Format("Textures/IconCurrency/{0}", itemId);
        }

        /// <summary>
        /// 花钻Icon
        /// </summary>
        public static string GetRedStoneIcon(int itemId)
        {
            return string.Format("Textures/IconRedstone/{0}", 1 + itemId - 1);
        }

        /// <summary>
        /// 装备Icon
        /// </summary>
        public static string GetEquipIcon(int itemId)
        {
            // Ids count from 1 onto base 210001: itemId 1 gives 210001 and itemId 5 gives 210005,
            // while itemId 0 would fall to 210000.
            return string.Format("Textures/IconEquip/{0}", 210001 + itemId - 1);
        }

        /// <summary>
        /// 装备图片的缩放比例
        /// </summary>
        /// <returns>The item icon scale.</returns>
        /// <param name="itemFromId">Item from identifier.</param>
        public static float GetItemIconScale(int itemFromId)
        {
            // The table is built once, on the first call, and reused by every later call.
            if (itemIconScales == null)
            {
                itemIconScales = new Dictionary<int, float>();
                itemIconScales[8] = 0.85f;
                itemIconScales[4] = 1.5f;
                itemIconScales[6] = 0.8f;

                itemIconScales[12] = 0.28f;
                itemIconScales[2] = 0.3f;
                itemIconScales[10] = 0.5f;
            }

            // Any source id not set above, including 1 and 3 that GetItemIconPath does handle,
            // keeps full size 1.0.
            if (itemIconScales.ContainsKey(itemFromId))
            {
                return itemIconScales[itemFromId];
            }
            return 1.0f;
        }

        /// <summary>
        /// 动物Icon
        /// </summary>
        public static string GetAnimalIcon(int itemId)
        {
            // Uses the same arithmetic as GetAnimalAdoptIcon and differs only in folder: itemId 2
            // gives 300002 in either.
            return string.Format("Textures/IconAnimal/{0}", 300000 + 1 + itemId - 1);
        }
        /// <summary>
        /// 领养动物Icon
        /// </summary>
        public static string GetAnimalAdoptIcon(int itemId)
        {
            return string.Format("Textures/IconAnimalAdopt/{0}", 300000 + 1 + itemId - 1);
        }
        /// <summary>
        /// 农作物Icon
        /// </summary>
        public static string GetCropIcon(int itemId)
        {
            // Reduces to 100000 + itemId, so itemId 7 gives "Textures/IconCrop/100007".
            return string.Format("Textures/IconCrop/{0}", 1 + 100000 + itemId - 1);
        }

        public static string GetRedPackIcon(float money)
        {
            // string.Format renders the float with the current culture, so 10f becomes "10" and
            // 0.5f becomes "0.5", or "0,5" where the culture uses a comma separator.
            return string.Format("Textures/PlayerMission/{0}", money);
        }


        /// <summary>
        /// 种子Icon
        /// </summary>
        public static string GetSeedIcon(int itemId)
        {
            // Reduces to 200000 + itemId; itemId 1 gives "Textures/IconSeed/200001".
            return string.Format("Textures/IconSeed/{0}", 200000 + 1 + itemId - 1);
        }
        /// <summary>
        /// 剪刀Icon [201809285]
        /// </summary>
        public static string GetScissorIcon(int itemId)
        {
            // Reduces to itemId itself, so itemId 2 gives "Textures/IconScissors/2".
            return string.Format("Textures/IconScissors/{0}", 1 + itemId - 1);
        }
        /// <summary>
        /// 礼包Icon [20180930]
        /// </summary>
        public static string GetGoodsIcon(int itemId)
        {
            return string.Format("Textures/IconGoods/{0}", itemId);
        }

        /// <summary>
        /// 道具来源对应的Icon
        /// </summary>
        public static Dictionary<int, Func<int, string>> iconsDict;

        /// <summary>
        /// Maps nine item source ids to their path builders. Dictionary.Add throws on a repeated
        /// key, so each source may appear only once here. A source missing from this table, such as
        /// 5 or 7, makes GetItemIconPath return null.
        /// </summary>
        private static void InitIconDict()
        {
            iconsDict = new Dictionary<int, Func<int, string>>();
            iconsDict.Add(1, GetCropIcon);
            iconsDict.Add(2, GetSeedIcon);
            iconsDict.Add(3, GetAnimalIcon);
            iconsDict.Add(4, GetCurrencyIcon);
            iconsDict.Add(8, GetScissorIcon);
            iconsDict.Add(9, GetRedpacketIcon);
            iconsDict.Add(12, GetEquipIcon);
            iconsDict.Add(10, GetGoodsIcon);
            iconsDict.Add(6, GetDogIcon);
        }

        /// <summary>
        /// 获取道具的路径Icon
        /// 修改需要修改UI_LackItemPanel类中ItemIcon方法
        /// </summary>
        public static string GetItemIconPath(int itemFromId, int itemId)
        {
            if (iconsDict == null)
            {
                InitIconDict();
            }
            if (iconsDict.ContainsKey(itemFromId))
            {
                var callback = iconsDict[itemFromId];
                // Passes itemId on unchanged, and any offset from id to file number happens inside
                // the chosen method: source 12 with itemId 1 ends at "Textures/IconEquip/210001".
                return callback(itemId);
            }
            else
            {
                // Callers get null, not an empty string, for an unmapped source and must check for
                // it before loading.
                return null;
            }
        }

        /// <summary>
        /// 获取领养动畅临时Icon
        /// </summary>
        public static string GetAnimalAdoptSmallIcon(int itemFromId, int itemId)
        {
            // Starts empty, so any source other than 8 and 4 returns an empty string rather than
            // null, unlike GetItemIconPath.
            string path = string.Empty;
            if (itemFromId == 8)
            {
                // Shifts the id down by one: itemId 1 gives "Textures/Ranch/Main/Scissors0".
                path = string.Format("Textures/Ranch/Main/Scissors{0}", itemId - 1);
            }
            else if (itemFromId == 4)
            {
                // The coin path ignores itemId and is the same for every coin.
                path = "Textures/Ranch/Main/coin_small";
            }
            return path;
        }
    }



}
