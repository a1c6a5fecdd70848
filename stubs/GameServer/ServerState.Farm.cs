// Stand-in for the game server: the farm's state (steal log, who stole from which land, the neighbours).
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerState
    {
        // Thefts from this player's farm, newest last.
        public List<LogStealCrop> StealLogs = new List<LogStealCrop>();
        // LandNo -> ids of the players who stole from the crop on it.
        public Dictionary<int, List<int>> LandThieves = new Dictionary<int, List<int>>();
    }

    public partial class WorldState
    {
        public List<Neighbour> Neighbours = new List<Neighbour>();
        public int NextLogID = 100;
    }
}
