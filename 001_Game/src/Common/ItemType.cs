namespace Game.Common
{
    /// <summary>
    /// Item source codes under the names the shop screens use; the values are those of
    /// ItemFromId, except DogFood, which is the dog food's item id among the goods.
    /// </summary>
    public enum ItemType
    {
        Crop = ItemFromId.Crop,
        Seed = ItemFromId.Seed,
        // Red stone is currency item 2.
        RedStone = ItemFromId.Currency,
        // The VIP gift is a dog.
        Vip = ItemFromId.Dog,
        Dog = ItemFromId.Dog,
        Key = ItemFromId.Key,
        TreasureKey = ItemFromId.Key,
        // Ores (goods 4 to 6) and dog food are goods.
        Goods = ItemFromId.Goods,
        Ore = ItemFromId.Goods,
        Cost = ItemFromId.Goods,
        DogFood = (int)GoodsId.DogFood,
    }
}
