// Stand-in for the game server: the rankings' records the client reads.
namespace GameServer
{
    public class PlayerTreasureSort
    {
        public int PlayerID;
        public string NickName;
        public string Avatar;
        public int Yuan;
    }
}
