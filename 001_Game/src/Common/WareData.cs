/*
 * Keeps a saved snapshot of the player's inventory per category so the game can tell which
 * categories have gained items since then. InitData builds the snapshot once from PlayerInfo's
 * lists. CompareData reloads the saved copy from PlayerPrefs and marks a category true when a
 * current item is new or has a higher count. SetSingleData rebuilds one category and saves the
 * whole snapshot as JSON. The Seed, Crop, Treasure, Key, Ore and Dog categories come from
 * PlayerInfo, and Animals comes from the cache.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Common.FarmConfigData;
using LitJson;

namespace Game.Common
{
    public class WareData
    {
        /// <summary>
        /// The seven category ids, the same keys that CompareData returns.
        /// </summary>
        public int[] key = { PackConstant.ITEM_FORM_PLANT, PackConstant.ITEM_FORM_CROP, PackConstant.ITEM_FROM_REDPACKET, PackConstant.ITEM_FROM_KEY_TIP, PackConstant.ITEM_FROM_ROCK, PackConstant.ITEM_FROM_DOG, PackConstant.ITEM_FROM_ANIMAL };

        private static WareData _instance;

        /// <summary>
        /// Guards InitData so the snapshot is built at most once per process.
        /// </summary>
        private bool isInit = false;

        /// <summary>
        /// In-memory snapshot. InitData fills it and CompareData replaces it with the copy read
        /// from PlayerPrefs, so SetSingleData saves on top of whichever was set last.
        /// </summary>
        private WareOldData wareOldData;

        public static WareData Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WareData();
                }

                return _instance;
            }
        }

        public void InitData()
        {
            if (isInit)
            {
                return;
            }
            isInit = true;
            // A new snapshot object is built here and nothing is read from PlayerPrefs, so a
            // snapshot saved in an earlier session is not used by InitData.
            wareOldData = new WareOldData();

            wareOldData.Seed = new List<Item>();
            List<Item> dataSeed = PlayerInfo.GetItems(PackConstant.ITEM_FORM_PLANT);
            // Adds the Item objects themselves rather than copies, so until the snapshot is saved
            // as JSON, count changes made through PlayerInfo also show up in it.
            for (int i = 0; dataSeed != null && i < dataSeed.Count; i++)
            {
                Item item = dataSeed[i];
                wareOldData.Seed.Add(item);
            }

            wareOldData.Crop = new List<Item>();
            List<Item> dataCrop = PlayerInfo.GetItems(PackConstant.ITEM_FORM_CROP);
            for (int i = 0; dataCrop != null && i < dataCrop.Count; i++)
            {
                Item item = dataCrop[i];
                wareOldData.Crop.Add(item);
            }

            wareOldData.Treasure = new List<Item>();
            List<Item> dataRedpacket = PlayerInfo.GetItems(PackConstant.ITEM_FROM_REDPACKET);
            for (int i = 0; dataRedpacket != null && i < dataRedpacket.Count; i++)
            {
                Item item = dataRedpacket[i];
                wareOldData.Treasure.Add(item);
            }

            wareOldData.Key = new List<Item>();
            List<Item> dataKey = PlayerInfo.GetItems(PackConstant.ITEM_FROM_KEY_TIP);
            for (int i = 0; dataKey != null && i < dataKey.Count; i++)
            {
                Item item = dataKey[i];
                wareOldData.Key.Add(item);
            }

            wareOldData.Ore = new List<Item>();
            List<Item> dataElement = PlayerInfo.GetItems(PackConstant.ITEM_FROM_ROCK);
            for (int i = 0; dataElement != null && i < dataElement.Count; i++)
            {
                Item item = dataElement[i];
                // Only ItemIDs 4 to 6 inclusive of this source are tracked as ore. CompareData and
                // SetSingleData apply the same filter, so changing one without the others makes
                // the comparison drift.
                if (item.ItemID >= 4 && item.ItemID <= 6)
                {
                    wareOldData.Ore.Add(item);
                }
            }

            List<Item> dataDogtemp = PlayerInfo.GetItems(PackConstant.ITEM_FROM_DOG);
            wareOldData.Dog = new List<Item>();
            // Dog food is taken from the goods source, not the dog source, and is added only when
            // the player holds at least one.
            Item dataDogtemp1 = PlayerInfo.GetItem(ItemFromId.Goods, (int)GoodsId.DogFood);
            if (dataDogtemp1 != null && dataDogtemp1.ItemCount > 0)
            {
                wareOldData.Dog.Add(dataDogtemp1);
            }
            for (int i = 0; i < dataDogtemp.Count; i++)
            {
                Item item = dataDogtemp[i];
                wareOldData.Dog.Add(item);
            }

            // The animal category is filled in this callback, which also saves the whole snapshot
            // to PlayerPrefs; until the callback runs, nothing built here is saved.
            AnimalDataUpdater.instance.Update(() =>
            {
                SetSingleData(PackConstant.ITEM_FROM_ANIMAL);
            });
        }

        public Dictionary<int, bool> CompareData()
        {
            // Every category starts false and turns true at most once, on the first current item
            // that is missing from the snapshot or whose count grew; lower counts and removed
            // items leave it false.
            Dictionary<int, bool> result = new Dictionary<int, bool>();
            result[PackConstant.ITEM_FORM_PLANT] = false;
            result[PackConstant.ITEM_FORM_CROP] = false;
            result[PackConstant.ITEM_FROM_REDPACKET] = false;
            result[PackConstant.ITEM_FROM_KEY_TIP] = false;
            result[PackConstant.ITEM_FROM_ROCK] = false;
            result[PackConstant.ITEM_FROM_DOG] = false;
            result[PackConstant.ITEM_FROM_ANIMAL] = false;

            // Reads the snapshot saved by SetSingleData and overwrites the in-memory one, so the
            // comparison runs against the last save and not against InitData's lists.
            wareOldData = JsonMapper.ToObject<WareOldData>(PlayerPrefs.GetString("wareOldData"));

            List<Item> dataSeed = PlayerInfo.GetItems(PackConstant.ITEM_FORM_PLANT);
            // The loop stops at the first flagged item, so later items in the category are not
            // checked.
            for (int i = 0; dataSeed != null && i < dataSeed.Count; i++)
            {
                Item itemSeed = wareOldData.Seed.Find(delegate (Item x)
                {
                    return x.ItemFrom == dataSeed[i].ItemFrom && x.ItemID == dataSeed[i].ItemID;
                });

                if (itemSeed == null)
                {
                    result[PackConstant.ITEM_FORM_PLANT] = true;
                    break;
                }
                else
                {
                    // Only growth flags a category: a snapshot count of 2 with a current count of
                    // 5 gives true, while a current count of 1 gives false.
                    if (itemSeed.ItemCount < dataSeed[i].ItemCount)
                    {
                        result[PackConstant.ITEM_FORM_PLANT] = true;
                        break;
                    }
                }
            }

            List<Item> dataCrop = PlayerInfo.GetItems(PackConstant.ITEM_FORM_CROP);
            for (int i = 0; dataCrop != null && i < dataCrop.Count; i++)
            {
                Item itemCrop = wareOldData.Crop.Find(delegate (Item x)
                {
                    return x.ItemFrom == dataCrop[i].ItemFrom && x.ItemID == dataCrop[i].ItemID;
                });

                if (itemCrop == null)
                {
                    result[PackConstant.ITEM_FORM_CROP] = true;
                    break;
                }
                else
                {
                    if (itemCrop.ItemCount < dataCrop[i].ItemCount)
                    {
                        result[PackConstant.ITEM_FORM_CROP] = true;
                        break;
                    }
                }
            }

            List<Item> dataRedpacket = PlayerInfo.GetItems(PackConstant.ITEM_FROM_REDPACKET);
            for (int i = 0; dataRedpacket != null && i < dataRedpacket.Count; i++)
            {
                Item itemRedpacket = wareOldData.Treasure.Find(delegate (Item x)
                {
                    return x.ItemFrom == dataRedpacket[i].ItemFrom && x.ItemID == dataRedpacket[i].ItemID;
                });

                if (itemRedpacket == null)
                {
                    result[PackConstant.ITEM_FROM_REDPACKET] = true;
                    break;
                }
                else
                {
                    if (itemRedpacket.ItemCount < dataRedpacket[i].ItemCount)
                    {
                        result[PackConstant.ITEM_FROM_REDPACKET] = true;
                        break;
                    }
                }
            }

            List<Item> dataKey = PlayerInfo.GetItems(PackConstant.ITEM_FROM_KEY_TIP);
            for (int i = 0; dataKey != null && i < dataKey.Count; i++)
            {
                Item itemKey = wareOldData.Key.Find(delegate (Item x)
                {
                    return x.ItemFrom == dataKey[i].ItemFrom && x.ItemID == dataKey[i].ItemID;
                });

                if (itemKey == null)
                {
                    result[PackConstant.ITEM_FROM_KEY_TIP] = true;
                    break;
                }
                else
                {
                    if (itemKey.ItemCount < dataKey[i].ItemCount)
                    {
                        result[PackConstant.ITEM_FROM_KEY_TIP] = true;
                        break;
                    }
                }
            }

            // Uses the same ItemID 4 to 6 filter as the snapshot, so other items of this source
            // never count as new.
            List<Item> dataElementTemp = PlayerInfo.GetItems(PackConstant.ITEM_FROM_ROCK);
            List<Item> dateOre = new List<Item>();
            for (int i = 0; dataElementTemp != null && i < dataElementTemp.Count; i++)
            {
                Item item = dataElementTemp[i];
                if (item.ItemID >= 4 && item.ItemID <= 6)
                {

                    dateOre.Add(item);
                }
            }

            for (int i = 0; dateOre != null && i < dateOre.Count; i++)
            {
                Item itemElement = wareOldData.Ore.Find(delegate (Item x)
                {
                    return x.ItemFrom == dateOre[i].ItemFrom && x.ItemID == dateOre[i].ItemID;
                });

                if (itemElement == null)
                {
                    result[PackConstant.ITEM_FROM_ROCK] = true;
                    break;
                }
                else
                {
                    if (itemElement.ItemCount < dateOre[i].ItemCount)
                    {
                        result[PackConstant.ITEM_FROM_ROCK] = true;
                        break;
                    }
                }
            }

            List<Item> dataDogTemp = PlayerInfo.GetItems(PackConstant.ITEM_FROM_DOG);
            List<Item> dataDog = new List<Item>();
            // Builds the current dog list the same way as the snapshot, adding dog food from the
            // goods source only when at least one is held.
            Item data = PlayerInfo.GetItem(ItemFromId.Goods, (int)GoodsId.DogFood);
            if (data != null && data.ItemCount > 0)
            {
                dataDog.Add(data);
            }
            for (int i = 0; i < dataDogTemp.Count; i++)
            {
                dataDog.Add(dataDogTemp[i]);
            }
            // A dog item missing from the snapshot marks the dog category. Dog food held now,
            // after the snapshot was taken while none was held, counts as missing.
            for (int i = 0; dataDog != null && i < dataDog.Count; i++)
            {
                Item itemDog = wareOldData.Dog.Find(delegate (Item x)
                {
                    return x.ItemFrom == dataDog[i].ItemFrom && x.ItemID == dataDog[i].ItemID;
                });

                if (itemDog == null)
                {
                    result[PackConstant.ITEM_FROM_DOG] = true;
                    break;
                }
                else
                {
                    if (itemDog.ItemCount < dataDog[i].ItemCount)
                    {
                        result[PackConstant.ITEM_FROM_DOG] = true;
                        break;
                    }
                }
            }

            List<Game.Common.FarmData.LiveStock> liveStockTemp = CacheManager.GetData<List<Game.Common.FarmData.LiveStock>>("LiveStocks");
            List<Game.Common.FarmData.LiveStock> liveStocksData = new List<Game.Common.FarmData.LiveStock>();
            // Requires a list already cached under "LiveStocks"; only animals with AnimalState
            // above zero are compared, which matches what SetSingleData saves.
            for (int i = 0; i < liveStockTemp.Count; i++)
            {
                Game.Common.FarmData.LiveStock liveStock = liveStockTemp[i];
                if (liveStock.AnimalState > 0)
                {
                    liveStocksData.Add(liveStock);
                }
            }
            for (int i = 0; liveStocksData != null && i < liveStocksData.Count; i++)
            {
                Game.Common.FarmData.LiveStock LiveStocks = wareOldData.Animals.Find(delegate (Game.Common.FarmData.LiveStock x)
                {
                    // Times are compared field by field down to the second, so values that differ
                    // only below a second still match, while any changed weight makes the animal
                    // count as new.
                    return x.AnimalNo == liveStocksData[i].AnimalNo
                    && x.Weight == liveStocksData[i].Weight
                    && x.NowWeight == liveStocksData[i].NowWeight
                    && x.StartTime.Year == liveStocksData[i].StartTime.Year
                    && x.StartTime.Month == liveStocksData[i].StartTime.Month
                    && x.StartTime.Day == liveStocksData[i].StartTime.Day
                    && x.StartTime.Hour == liveStocksData[i].StartTime.Hour
                    && x.StartTime.Minute == liveStocksData[i].StartTime.Minute
                    && x.StartTime.Second == liveStocksData[i].StartTime.Second
                    && x.EndTime.Year == liveStocksData[i].EndTime.Year
                    && x.EndTime.Month == liveStocksData[i].EndTime.Month
                    && x.EndTime.Day == liveStocksData[i].EndTime.Day
                    && x.EndTime.Hour == liveStocksData[i].EndTime.Hour
                    && x.EndTime.Minute == liveStocksData[i].EndTime.Minute
                    && x.EndTime.Second == liveStocksData[i].EndTime.Second;
                });
                // Unlike the item categories, there is no count test here; an animal flags only
                // when no snapshot entry matches all of these fields.
                if (LiveStocks == null)
                {
                    result[PackConstant.ITEM_FROM_ANIMAL] = true;
                    break;
                }
            }

            return result;
        }

        public void SetSingleData(int itemFromID)
        {
            // An id below ITEM_FORM_CROP or above 11 is rejected with a warning before anything is
            // saved; an id in range that matches no branch still re-saves the snapshot unchanged.
            if (itemFromID < PackConstant.ITEM_FORM_CROP || itemFromID > 11)
            {
                Debug.LogWarning("ItemID错误");
                return;
            }
            if (itemFromID == PackConstant.ITEM_FORM_CROP)
            {
                // Each branch rebuilds one category from the current state and leaves the other
                // six as they were last set or loaded.
                wareOldData.Crop = new List<Item>();
                List<Item> dataCrop = PlayerInfo.GetItems(PackConstant.ITEM_FORM_CROP);
                for (int i = 0; dataCrop != null && i < dataCrop.Count; i++)
                {
                    Item item = dataCrop[i];
                    wareOldData.Crop.Add(item);
                }
            }
            else if (itemFromID == PackConstant.ITEM_FORM_PLANT)
            {
                wareOldData.Seed = new List<Item>();
                List<Item> dataSeed = PlayerInfo.GetItems(PackConstant.ITEM_FORM_PLANT);
                for (int i = 0; dataSeed != null && i < dataSeed.Count; i++)
                {
                    Item item = dataSeed[i];
                    wareOldData.Seed.Add(item);
                }
            }
            else if (itemFromID == PackConstant.ITEM_FROM_REDPACKET)
            {
                wareOldData.Treasure = new List<Item>();
                List<Item> dataRedpacket = PlayerInfo.GetItems(PackConstant.ITEM_FROM_REDPACKET);
                for (int i = 0; dataRedpacket != null && i < dataRedpacket.Count; i++)
                {
                    Item item = dataRedpacket[i];
                    wareOldData.Treasure.Add(item);
                }
            }
            else if (itemFromID == PackConstant.ITEM_FROM_KEY_TIP)
            {
                wareOldData.Key = new List<Item>();
                List<Item> dataKey = PlayerInfo.GetItems(PackConstant.ITEM_FROM_KEY_TIP);
                for (int i = 0; dataKey != null && i < dataKey.Count; i++)
                {
                    Item item = dataKey[i];
                    wareOldData.Key.Add(item);
                }
            }
            else if (itemFromID == PackConstant.ITEM_FROM_ROCK)
            {
                wareOldData.Ore = new List<Item>();
                List<Item> dataRock = PlayerInfo.GetItems(PackConstant.ITEM_FROM_ROCK);
                for (int i = 0; dataRock != null && i < dataRock.Count; i++)
                {
                    Item item = dataRock[i];
                    if (item.ItemID >= 4 && item.ItemID <= 6)
                    {
                        wareOldData.Ore.Add(item);
                    }
                }
                
            }
            else if (itemFromID == PackConstant.ITEM_FROM_DOG)
            {
                // Uses the same dog-food rule as InitData and CompareData so the snapshot and the
                // comparison agree.
                List<Item> dataDogtemp = PlayerInfo.GetItems(PackConstant.ITEM_FROM_DOG);
                wareOldData.Dog = new List<Item>();
                Item dataDogtemp1 = PlayerInfo.GetItem(ItemFromId.Goods, (int)GoodsId.DogFood);
                if (dataDogtemp1 != null && dataDogtemp1.ItemCount > 0)
                {
                    wareOldData.Dog.Add(dataDogtemp1);
                }
                for (int i = 0; i < dataDogtemp.Count; i++)
                {
                    Item item = dataDogtemp[i];
                    wareOldData.Dog.Add(item);
                }
            }
            else if (itemFromID == PackConstant.ITEM_FROM_ANIMAL)
            {
                // Uses the same AnimalState filter as CompareData, so animals at state 0 or below
                // never enter the snapshot.
                List<Game.Common.FarmData.LiveStock> liveStocksTemp = CacheManager.GetData<List<Game.Common.FarmData.LiveStock>>("LiveStocks");
                wareOldData.Animals = new List<Game.Common.FarmData.LiveStock>();
                for (int i = 0; i < liveStocksTemp.Count; i++)
                {
                    Game.Common.FarmData.LiveStock liveStock = liveStocksTemp[i];
                    if (liveStock.AnimalState > 0)
                    {
                        wareOldData.Animals.Add(liveStock);
                    }
                }
            }
            // The whole snapshot is written under the "wareOldData" key on every call, and
            // CompareData reads it back from there.
            PlayerPrefs.SetString("wareOldData", JsonMapper.ToJson(wareOldData));
        }

        /// <summary>
        /// Shape of the saved JSON. JsonMapper maps these public fields by name, so renaming one
        /// stops previously saved data from loading into it.
        /// </summary>
        public class WareOldData
        {
            public List<Item> Seed;

            public List<Item> Crop;

            public List<Item> Treasure;

            public List<Item> Key;

            public List<Item> Dog;

            public List<Item> Ore;

            public List<Game.Common.FarmData.LiveStock> Animals;
        }

    }

}
