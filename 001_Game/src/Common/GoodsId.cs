namespace Game.Common
{
    /// <summary>
    /// Explicit ids run from 1 to 6, so the value 0 names no goods.
    /// </summary>
    public enum GoodsId
    {
        //废木
        Deadwood = 1,
        
        //破鞋
        BrokenShoes = 2,

        //狗粮
        DogFood = 3,
        
        //铜矿
        CopperOre = 4,
        
        //银矿
        SilverOre = 5,
        
        //金矿
        GoldOre = 6


    }
}
