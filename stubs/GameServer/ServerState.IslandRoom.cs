// Stand-in for the game server: the multiplayer adventure island's state (rooms, the hub connection of each player).
using System.Collections.Generic;
using System.Threading;
using Microsoft.AspNetCore.SignalR;

namespace GameServer
{
    public partial class PlayerState
    {
        // The room the player sits in (waiting or playing); null when none.
        public string IslandRoomID;
        // The hub connection bound by /Adventure/ConnectionPlayer.
        public string IslandConnectionID;
    }

    public partial class WorldState
    {
        // Every multiplayer room; the seed holds waiting rooms of stand-in players.
        public List<AdventureRoom> IslandRooms = new List<AdventureRoom>();
    }

    public partial class ServerState
    {
        public int NextIslandRoomId = 2001;
        // The hub, kept from the last request for the pushes the clock makes (auto-play).
        public IHubContext<ChatHub> IslandHub;
        public Timer IslandClock;
    }
}
