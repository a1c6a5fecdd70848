/*
 * Int constants for facing, character state and animation type. Right and Back both equal 1 and
 * Left and Front both equal 2, so a stored value can't tell the pairs apart.
 */
using Game.Common;

namespace Game.IslandGame
{
    /// <summary>
    /// 角色朝向
    /// </summary>
    public class Direction
    {
        public const int Right = 1;
        public const int Left = 2;
        public const int Noraml = 0;
        public const int Back = 1;
        public const int Front = 2;
    }

    /// <summary>
    /// 角色状态
    /// </summary>
    public class PlayerStatu
    {
        public const int Idle = 0;
        public const int Walk = 1;
        public const int Hurt = 2;
    }

    /// <summary>
    /// 动作type
    /// </summary>
    public class AnimType
    {
        public const int Idle = 0;
        public const int Walk = 1;
    }

}
