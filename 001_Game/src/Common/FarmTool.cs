/*
 * Static game helpers. Crop names come from a dictionary built lazily out of CropConfig in
 * CacheManager. Head icons load from local resources for short codes and from the network through
 * CacheSpriteTool otherwise. Activity images are downloaded or read from disk depending on whether
 * the URL stored in PlayerPrefs matches the current one. The remaining helpers compute a field's
 * growth stage from its time span and turn a string into an MD5 hex digest.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Framework.Core;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using UnityEngine;
using Sprite = UnityEngine.Sprite;

namespace Game.Common
{
    public class FarmTool
    {
        /// <summary>
        /// Built on the first GetCropName call that finds CropConfig loaded. It stays null while
        /// the config is unavailable, so lookups return null and the build is retried on the next
        /// call. A duplicate CropNo would make Dictionary.Add throw.
        /// </summary>
        private static Dictionary<int, CropItem> cropDict;

        public static void Logout()
        {
            FarmHttp.Logout();
        }

        public static void QuitGame()
        {
            Application.Quit();
        }

        public static string GetCropName(int cropId)
        {
            if (cropDict == null)
            {
                CropConfig data = CacheManager.GetData<CropConfig>();
                if (data != null)
                {
                    cropDict = new Dictionary<int, CropItem>();
                    foreach (CropItem item in data.data)
                    {
                        cropDict.Add(item.CropNo, item);
                    }
                }
            }
            // An unknown id, or a config that is not yet loaded, gives null.
            if (cropDict != null && cropDict.ContainsKey(cropId))
            {
                return cropDict[cropId].CropName;
            }
            return null;
        }

        /// <summary>
        /// itemFromId 1 gives the crop name and 2 gives the crop name with the seed suffix; any
        /// other value gives an empty string. For 2 with an unknown crop, null plus the suffix
        /// yields just the suffix.
        /// </summary>
        public static string GetItemName(int itemFromId, int itemId)
        {
            if (itemFromId == 1)
            {
                return GetCropName(itemId);
            }
            else if (itemFromId == 2)
            {
                return GetCropName(itemId) + "种子";
            }
            return string.Empty;
        }

        /// <summary>
        /// The callback gets a sprite in every case. A null or empty icon maps to the default
        /// TX_0000 resource, up to four characters is a local icon code, and anything longer is
        /// treated as a URL.
        /// </summary>
        public static void LoadHeadIcon(string icon, Action<Sprite> onCompleted)
        {
            if (string.IsNullOrEmpty(icon))
            {
                string filePath = "Textures/IconHead/TX_0000";
                Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(filePath);
                if (onCompleted != null)
                {
                    onCompleted(sprite);
                }
            }
            else if (icon.Length <= 4)
            {
                // Example: icon "7" is padded to "0007", giving the path
                // Textures/IconHead/TX_0007.
                string filePath = string.Format("Textures/IconHead/TX_{0}", icon.PadLeft(4, '0'));
                Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(filePath);
                if (onCompleted != null)
                {
                    onCompleted(sprite);
                }
            }
            else
            {
                // Goes through the in-memory URL cache, so the callback may run now or on a later
                // frame.
                GetNetSprite(icon, onCompleted);
            }
        }

        public static void GetNetSprite(string url, Action<Sprite> onCompleted)
        {
            CacheSpriteTool.GetNetSprite(url, onCompleted);
        }
        //私有方法，给下面引用
        private static void GetActivityNetSprite(string spriteID,string url, Action<Sprite> onCompleted)
        {
            CacheActivityTool.GetActivityNetSprite(spriteID,url, onCompleted);
        }

        /// <summary>
        /// Example: eventID 12 with a URL ending in ".png" gives spriteName "Activity12.png", used
        /// both as the PlayerPrefs key and as the local file name. A URL shorter than four
        /// characters makes Substring throw.
        /// </summary>
        public static void GetActivitySprite(int eventID, string url, Action<Sprite> onCompleted)
        {
            string expandName = url.Substring(url.Length - 4);
            string spriteName = "Activity"+eventID.ToString()+ expandName;
            string spriteID = PlayerPrefs.GetString(spriteName);
            // PlayerPrefs.GetString returns an empty string for a missing key, so this downloads
            // when no URL is stored or the stored one differs from the current URL.
            if (spriteID==string.Empty||spriteID==null||spriteID!=url)
            {//保存后更改并从网上下载
                // The URL is recorded only once the download yields a sprite, so a failed or
                // interrupted download is retried next time.
                GetActivityNetSprite(spriteName, url, sprite =>
                {
                    if (sprite != null)
                    {
                        PlayerPrefs.SetString(spriteName, url);
                    }
                    if (onCompleted != null)
                    {
                        onCompleted(sprite);
                    }
                });
            }
            else
            {//直接读取本地
                // The stored URL matches, so the PNG saved by an earlier download is read from
                // disk, or taken from the in-memory dictionary if it is already there.
                Manager<CoroutineManager>.Instance.StartCoroutine(CacheActivityTool.LoadActivitySprite(spriteName, onCompleted));
            }

        }

        //获取农田的生长阶段
        public static int GetState(FarmLand farmland)
        {
            // The stage is the share of the StartTime..EndTime span already elapsed, measured
            // against local DateTime.Now. Example: a 90-minute span with 40 minutes gone gives
            // 0.44, which is stage 1. Past EndTime gives 3, and any time before StartTime gives a
            // negative fraction and so stage 0.
            long startTime = farmland.StartTime.Ticks;
            long endTime = farmland.EndTime.Ticks;
            long currentTime = DateTime.Now.Ticks;
            int state = 0;
            if (currentTime > endTime)
            {//已收获
                state = 3;
            }
            else if ((float)(currentTime - startTime) / (endTime - startTime) < 0.333)
            {//小苗
                state = 0;
            }
            else if ((float)(currentTime - startTime) / (endTime - startTime) < 0.666)
            {//中苗
                state = 1;
            }
            else
            {//大苗
                state = 2;
            }
            return state;
        }

        public static string MD5(string sign)
        {
            // Encoding.Default depends on the platform, so the digest of non-ASCII input can
            // differ between platforms.
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] bytValue, bytHash;
            bytValue = System.Text.Encoding.Default.GetBytes(sign);
            bytHash = md5.ComputeHash(bytValue);
            StringBuilder sbHash = new StringBuilder();
            foreach (byte b in bytHash)
            {
                // Two lowercase hex digits per byte, giving 32 characters for the 16-byte hash.
                sbHash.Append(string.Format("{0:x2}", b));
            }
            string md5str = sbHash.ToString();
            return md5str;
        }
    }
}
