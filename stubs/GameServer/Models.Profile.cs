// Stand-in for the game server: the profile area's records.
using System;

namespace GameServer
{
    public class Feedback
    {
        public int PlayerID;
        public string Content;
        public DateTime Time;
    }
}
