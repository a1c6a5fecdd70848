namespace Game.Common.FarmConfigData
{
    /// <summary>
    /// 通用道具结构
    /// </summary>
    public class Item
    {
        /// <summary>
        /// Shared by animal items, mission and colosseum rewards and item cards.
        /// </summary>
        public int ItemFrom;
        public int ItemID;//道具ID
        public int ItemCount;//道具数量
    }
}
