/*
 * Keeps the player id and two on/off settings in PlayerPrefs and holds the inventory in memory.
 * The singleton's constructor loads each saved value and only then subscribes a handler that
 * writes the value back when it changes. The inventory is a static table of item lists keyed by
 * item source id. InitItems refills it, and the Add, Del and Get methods look up items by ItemID
 * within one source's list.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Common.FarmConfigData;
using Framework.Data;

namespace Game.Common
{
    public class PlayerInfo
    {
        const string KEY_PLAYERID = "KEY_PLAYERID";
        const string KEY_AUTO_ORE = "KEY_AUTO_ORE";
        const string KEY_AUTO_DICE = "KEY_AUTO_DICE";

        public static LoginType loginType;
        public static string code;

        public NotifyData<string> PlayerId;

        public NotifyData<bool> AutoOre;
        public NotifyData<bool> AutoDice;
        static PlayerInfo instance;
        public static PlayerInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayerInfo();
                }
                return instance;
            }
        }

        private PlayerInfo()
        {
            // Values are loaded before the handlers are attached, so the initial load does not go
            // back out through them; a missing id key falls back to the null default.
            PlayerId.Value = PlayerPrefs.GetString(KEY_PLAYERID, null);
            PlayerId.OnDataChange += OnPlayerIdChange;

            // A stored 1 reads as true, and a missing key or any other stored number reads as
            // false.
            AutoOre.Value = PlayerPrefs.GetInt(KEY_AUTO_ORE) == 1 ? true : false;
            AutoOre.OnDataChange += OnAutoOreChange;
            AutoDice.Value = PlayerPrefs.GetInt(KEY_AUTO_DICE) == 1 ? true : false;
            AutoDice.OnDataChange += OnAutoDiceChange;
        }

        /// <summary>
        /// GetItems hands these lists out directly, so every caller shares and mutates the same
        /// List objects.
        /// </summary>
        static Dictionary<int, List<Item>> itemDict = new Dictionary<int, List<Item>>();
        static bool isItemInit = false;

        public static bool HasItems()
        {
            return isItemInit;
        }
        public static void InitItems(List<Item> items)
        {
            // Set before filling, so HasItems reports only that InitItems has run, even when the
            // input is empty.
            isItemInit = true;

            // Existing lists are cleared rather than replaced, so references callers got earlier
            // from GetItems stay valid and see the new contents; a source absent from items ends
            // up with an empty list.
            foreach (int key in itemDict.Keys)
            {
                var list = itemDict[key];
                list.Clear();
            }

            for (int i = 0; i < items.Count; i++)
            {
                Item item = items[i];
                if (itemDict.ContainsKey(item.ItemFrom))
                {
                    List<Item> list = itemDict[item.ItemFrom];
                    list.Add(item);
                }
                else
                {
                    List<Item> list = new List<Item>();
                    itemDict.Add(item.ItemFrom, list);
                    list.Add(item);
                }
            }
        }

        public static List<Item> GetItems(int itemFromId)
        {
            if (itemDict.ContainsKey(itemFromId))
            {
                return itemDict[itemFromId];
            }
            else
            {
                // A miss registers a new empty list, so the result is never null and later calls
                // for the same source return this same list.
                List<Item> list = new List<Item>();
                itemDict.Add(itemFromId, list);
                return list;
            }
        }

        public static void AddItemData(int itemFromId, int itemId, int itemCount)
        {
            List<Item> list = GetItems(itemFromId);

            Item item = list.Find(delegate (Item x)
            {
                return x.ItemID == itemId;
            });

            if (item != null)
            {
                // The existing entry is updated in place, so anything holding this Item sees the
                // new count.
                item.ItemCount += itemCount;
            }
            else
            {
                item = new Item();
                item.ItemFrom = itemFromId;
                item.ItemID = itemId;
                item.ItemCount = itemCount;
                list.Add(item);
            }
        }

        public static void DelItemData(int itemFromId, int itemId, int itemCount)
        {
            List<Item> list = GetItems(itemFromId);

            Item item = list.Find(delegate (Item x)
            {
                return x.ItemID == itemId;
            });

            if (item != null)
            {
                item.ItemCount -= itemCount;
                // Removal happens at zero or below: a count of 5 minus 3 leaves 2 and the entry
                // stays, while 5 minus 5 leaves 0 and the entry is removed; an unknown item is
                // ignored.
                if (item.ItemCount <= 0)
                {
                    list.Remove(item);
                }
            }
        }

        public static void AddItem(Item item)
        {
            List<Item> list = GetItems(item.ItemFrom);

            Item findItem = list.Find(delegate (Item x)
            {
                return x.ItemID == item.ItemID;
            });

            if (findItem != null)
            {
                findItem.ItemCount += item.ItemCount;
            }
            else
            {
                // Stores a new Item with the same fields instead of the passed one, so later
                // changes to the caller's object do not affect the stock.
                findItem = new Item();
                findItem.ItemFrom = item.ItemFrom;
                findItem.ItemID = item.ItemID;
                findItem.ItemCount = item.ItemCount;
                list.Add(findItem);
            }
        }

        public static void AddItems(List<Item> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                Item item = items[i];
                AddItem(item);
            }
        }

        public static Item GetItem(int itemFromId, int itemId)
        {
            List<Item> list = GetItems(itemFromId);

            Item item = list.Find(delegate (Item x)
            {
                return x.ItemID == itemId;
            });
            // Returns null when the item is absent; the GetItems call still registers an empty
            // list for an unknown source.
            return item;
        }

        void OnPlayerIdChange(string value)
        {
            PlayerPrefs.SetString(KEY_PLAYERID, value);
        }

        void OnAutoOreChange(bool value)
        {
            PlayerPrefs.SetInt(KEY_AUTO_ORE, value ? 1 : 0);
        }
        void OnAutoDiceChange(bool value)
        {
            PlayerPrefs.SetInt(KEY_AUTO_DICE, value ? 1 : 0);
        }
    }

}
