using Game.Common;

namespace Game.GlobalScripts
{
    /// <summary>
    /// Item source codes; the values are those of ItemFromId.
    /// </summary>
    public static class ItemConst
    {
        public static class ItemType
        {
            public const int Dog = ItemFromId.Dog;
        }
    }
}
