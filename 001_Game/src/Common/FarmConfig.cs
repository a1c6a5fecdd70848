/*
 * Fetches the farm game's configuration tables from the server and keeps each deserialized table
 * in CacheManager. GetAllConfig issues one GetConfig call per table, pairing a FarmConfigData type
 * with a FarmConfigUrl path. GetConfig's FarmHttp callback logs the reply, maps the JSON onto that
 * type with LitJson, caches it under the type's short name, and then invokes the optional caller
 * callback. GetAllConfig passes no callback, so its only effect is filling the cache.
 */
using System;
using UnityEngine;
using LitJson;

namespace Game.Common
{
    /// <summary>
    /// 农场配置管理
    /// </summary>
    public class FarmConfigManager
    {
        /// <summary>
        /// 向服务器请求配置文件，并保存到缓存中
        /// </summary>
        public static void GetAllConfig()
        {
            // Each call uses a different type, so each table gets its own cache key. Adding a
            // table needs a new type, because two calls with the same type name would write to the
            // same key.
            GetConfig<FarmConfigData.FarmUnlockConfig>(FarmConfigUrl.FarmUnlock);
            GetConfig<FarmConfigData.CropConfig>(FarmConfigUrl.Crop);
            GetConfig<FarmConfigData.AnimalConfig>(FarmConfigUrl.Animal);
            GetConfig<FarmConfigData.MissionConfig>(FarmConfigUrl.Mission);
            GetConfig<FarmConfigData.VipConfig>(FarmConfigUrl.VipLevel);
            GetConfig<FarmConfigData.LevelConfig>(FarmConfigUrl.Level);
            GetConfig<FarmConfigData.ColosseumPeriodConfig>(FarmConfigUrl.ColosseumPeriod);
            GetConfig<FarmConfigData.DogConfig>(FarmConfigUrl.Dog);
            GetConfig<FarmConfigData.ItemCardConfig>(FarmConfigUrl.ItemCard);
            GetConfig<FarmConfigData.CoinExchangeConfig>(FarmConfigUrl.CoinExchange);
            GetConfig<FarmConfigData.TreasureConfig>(FarmConfigUrl.Treasure);
            GetConfig<FarmConfigData.TreasureKeyConfig>(FarmConfigUrl.TreasureKey);
            GetConfig<FarmConfigData.TreasureUnlockConfig>(FarmConfigUrl.TreasureUnlock);
            GetConfig<FarmConfigData.RealProductExchangeConfig>(FarmConfigUrl.RealProductExchange);
            GetConfig<FarmConfigData.RechargeConfig>(FarmConfigUrl.Recharge);
            GetConfig<FarmConfigData.GameParamConfig>(FarmConfigUrl.GameParam);
            GetConfig<FarmConfigData.AuctionConfig>(FarmConfigUrl.Auction);
            GetConfig<FarmConfigData.GoodsConfig>(FarmConfigUrl.Goods);
            GetConfig<FarmConfigData.ColosseumRewardConfig>(FarmConfigUrl.ColosseumReward);
            //冒险竞猜模型配置表（模型类型，模型名称
            GetConfig<FarmConfigData.ModelListConfig>(FarmConfigUrl.AdventureModelList);
        }

        /// <summary>
        /// 请求服务器配置文件
        /// </summary>
        /// <param name="url">URL.</param>
        /// <typeparam name="T">返回文件反序列化类型</typeparam>
        /// <param name="onResponse">回调</param>
        public static void GetConfig<T>(string url, Action<string, T> onResponse = null)
        {
            // The lambda receives an error string and the response body. A non-null error is
            // treated as failure, whatever the body holds.
            FarmHttp.GetConfig(url, (err, resp) =>
            {
                if (err != null)
                {
                    Debug.Log(string.Format("配置信息 {0} 请求失败：{1}", typeof(T).Name, err));
                    // On failure the caller receives the error and default(T), which is null for
                    // class types. The cache is not written, so any value stored earlier under
                    // this key stays in place.
                    if (onResponse != null) onResponse(err, default(T));
                    return;
                }
                Debug.Log(string.Format("配置信息 {0} ：{1}", typeof(T).Name, resp));

                // If the JSON does not map onto T, the exception escapes here. In that case
                // neither the cache write nor the callback runs.
                T respTemp = JsonMapper.ToObject<T>(resp);
                // The key is the short type name. For example, FarmConfigData.CropConfig is stored
                // under "CropConfig", and readers must look it up with exactly that string.
                string key = typeof(T).Name;

                //保存到缓存
                CacheManager.SetData(key, respTemp);

                // err is null on this path, so a null first argument tells the caller that the
                // call succeeded.
                if (onResponse != null) onResponse(err, respTemp);
                return;
            });
        }
    }

    /// <summary>
    /// 配置文件 URL 
    /// </summary>
    public class FarmConfigUrl
    {
        
        /// <summary>
        /// These are relative paths handed to FarmHttp.GetConfig unchanged. The fields are static
        /// and not readonly, so any reassignment changes the address used by every later request.
        /// </summary>
        public static string FarmUnlock = "/files/farmland_unlock.json";
        public static string Crop = "/files/crop.json";
        public static string Animal = "/files/animal.json";
        public static string Mission = "/files/quest.json";
        public static string VipLevel = "/files/vip_level.json";
        public static string Level = "/files/level.json";
        public static string ColosseumPeriod = "/files/contest_period.json";//斗兽场开启时间段
        public static string Dog = "/files/dog.json";//狗
        public static string ItemCard = "/files/item_card.json";//道具卡
        public static string CoinExchange = "/files/coin_bag.json";//金币兑换符
        public static string Treasure = "/files/treasure.json";
        public static string TreasureKey = "/files/treasure_key.json";//宝箱钥匙
        public static string TreasureUnlock = "/files/treasure_unlock.json";//宝箱解锁
        public static string RealProductExchange = "/files/real_product.json";//实物兑换
        public static string Recharge = "/files/charge.json";
        public static string GameParam = "/GameParameter/GameParameters";
        public static string Auction = "/files/auction_item_config.json";
        public static string Goods = "/files/junk.json";
        public static string ColosseumReward = "/files/contest_rewards.json";
        public static string AdventureModelList = "/AdventureSingle/ModelList";//冒险竞猜模型配置表（模型类型，模型名称
    }
}
