/*
 * Integer constants: Right, Left and Noraml for horizontal facing, Back and Front reusing the
 * values 1 and 2, and PlayerStatu's four states numbered 0 to 3.
 */
namespace Game.IslandSingleGame
{

    public class Direction
    {
        public const int Right = 1;
        public const int Left = 2;
        public const int Noraml = 0;

        public const int Back = 1;
        public const int Front = 2;
    }

    public class PlayerStatu
    {
        public const int Idle = 0;
        public const int Walk = 1;
        public const int Hurt = 2;
        public const int Attack = 3;
    }
}
