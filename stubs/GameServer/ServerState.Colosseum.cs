// Stand-in for the game server: the colosseum's shared state (arena fights and entries, contests), seeded from files/seed.json.
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace GameServer
{
    public partial class WorldState
    {
        // Stand-in players who fight in the arena and fill contest seats (PlayerID, NickName, Avatar, Level, VipLevel).
        public List<Fighter> Rivals = new List<Fighter>();
        public List<ArenaEntry> ArenaEntries = new List<ArenaEntry>();
        // Seeded with fighters' PlayerID, AnimalNo and Weight; the rest is filled from the players.
        public List<FightRecord> ArenaFights = new List<FightRecord>();
        public List<ContestRecord> Contests = new List<ContestRecord>();
        // How many stand-ins have signed up when a period's contest opens.
        public int ContestSignUps;
        // Seconds from a match to the end of its betting (and its result).
        public int ArenaBetSeconds = 20;
        // Seconds a player's contest sign-up waits before the stand-ins fill the bracket.
        public int ContestDrawSeconds = 8;
        public int NextFightID = 1000;

        [JsonIgnore]
        public bool ColosseumReady;
    }
}
