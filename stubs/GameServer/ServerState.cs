// Stand-in for the game server: state in memory, per player, seeded from files/seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    /// <summary>
    /// What one player owns. A new player is a fresh copy of the seed file's player part.
    /// </summary>
    public partial class PlayerState
    {
        public Player Player;
        public List<Item> Items = new List<Item>();
        public Farm Farm;
        public List<FarmLand> Farmlands = new List<FarmLand>();
        public List<LiveStock> Stocks = new List<LiveStock>();
        public int FeedStorage;
        public List<PlayerMail> Mails = new List<PlayerMail>();
        // Daily tasks: PlayerQuests[i] is the player's side of Quests[i].
        public List<PlayerQuest> PlayerQuests = new List<PlayerQuest>();
        public List<Quest> Quests = new List<Quest>();
        public int RefshTaskMoney;
        public List<PlayerQuest> TreasureQuests = new List<PlayerQuest>();
        public BusinessmanBase Businessman;
    }

    /// <summary>
    /// What every player sees alike (the seed file's shared part).
    /// </summary>
    public partial class WorldState
    {
        public List<GameEvent> Events = new List<GameEvent>();
        public string Bulletin = "";
        public GameTopRank FightTop = new GameTopRank();
        public GameTopRank AdventureTop = new GameTopRank();
    }

    /// <summary>
    /// The whole server state. Requests run under lock (this); a test reading it should lock it too.
    /// </summary>
    public partial class ServerState
    {
        public Dictionary<int, PlayerState> Players = new Dictionary<int, PlayerState>();
        // Session id -> player id.
        public Dictionary<string, int> Sessions = new Dictionary<string, int>();
        public WorldState World;
        public int NextPlayerId = 10001;
        // Login answers IsNew for a player it creates (the Hall then shows the new player's guide).
        public bool NewGuestIsNew = true;
        public string FilesDir;

        readonly string _seedText;

        public ServerState(string filesDir)
        {
            FilesDir = filesDir;
            _seedText = File.ReadAllText(Path.Combine(filesDir, "seed.json"));
            World = JsonSerializer.Deserialize<WorldState>(_seedText, Json.Options);
        }

        public PlayerState Find(string session)
        {
            int id;
            PlayerState ps;
            if (session != null && Sessions.TryGetValue(session, out id) && Players.TryGetValue(id, out ps))
            {
                return ps;
            }
            return null;
        }

        /// <summary>
        /// Makes a player from the seed; id 0 takes the next free id. Seed times "now+N" count from here.
        /// </summary>
        public PlayerState CreatePlayer(int id = 0)
        {
            if (id <= 0)
            {
                id = NextPlayerId;
            }
            NextPlayerId = Math.Max(NextPlayerId, id + 1);

            PlayerState ps = JsonSerializer.Deserialize<PlayerState>(_seedText, Json.Options);
            ps.Player.PlayerID = id;
            ps.Player.CreateTime = Json.Format(DateTime.Now);
            ps.Player.LastLoginTime = Json.Now();
            ps.Farm.PlayerID = id;
            ps.Farmlands.ForEach(x => x.PlayerID = id);
            ps.Stocks.ForEach(x => x.PlayerID = id);
            ps.Mails.ForEach(x => x.PlayerID = id);
            ps.PlayerQuests.ForEach(x => x.PlayerID = id);
            ps.TreasureQuests.ForEach(x => x.PlayerID = id);
            Players[id] = ps;
            return ps;
        }

        public string NewSession(int playerId)
        {
            string session = Guid.NewGuid().ToString("N");
            Sessions[session] = playerId;
            return session;
        }
    }
}
