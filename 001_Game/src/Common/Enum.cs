/*
 * Declares shared game enums for crops, animals, currencies and login types.
 */
using UnityEngine;

namespace Game.Common
{
    /// <summary>
    /// 作物
    /// </summary>
    public enum Crop
    {
        /// <summary>
        /// Numbering starts at 1, so 0 is not a named crop.
        /// </summary>
        小麦=1,
        玉米,
        胡萝卜,
        豌豆,
        包菜,
        番茄,
        甘蔗,
        草莓,
        土豆,
        南瓜,
        辣椒,
        苦瓜,
        菠萝,
        葡萄,
        苹果,
        蜜桃,
        西瓜
    }

    public enum Animal { 
        鸡=1,
        鹅,
        羊,
        野猪,
        牛
    }

    public enum Currency {
        Coin=1,
        Gold,
        RMB,
        Exp,
        VipExp
    }

    public enum LoginType { 
        Tourist,
        /// <summary>
        /// Guest has the same value as Tourist, so the two compare equal.
        /// </summary>
        Guest = Tourist,
        WeChat,
        WeChatBrowser
    }
}
