namespace Game.Common
{
    /// <summary>
    /// Item source codes the warehouse red dots track; the values are those of ItemFromId.
    /// </summary>
    public class PackConstant
    {
        public const int ITEM_FORM_PLANT = ItemFromId.Seed;
        public const int ITEM_FORM_CROP = ItemFromId.Crop;
        public const int ITEM_FROM_REDPACKET = ItemFromId.Treasure;
        public const int ITEM_FROM_KEY_TIP = ItemFromId.Key;
        public const int ITEM_FROM_ROCK = ItemFromId.Goods;
        public const int ITEM_FROM_DOG = ItemFromId.Dog;
        public const int ITEM_FROM_ANIMAL = ItemFromId.Animal;
    }
}
