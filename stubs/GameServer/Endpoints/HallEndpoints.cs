// Stand-in for the game server: what the Hall and its top bar ask for on opening (notices, merchant, ranks).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class HallEndpoints
    {
        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/GameEvent/GetEvents"] = GetEvents;
            r["/Bulletin/GetBulletin"] = c => new { Result = c.State.World.Bulletin };
            r["/Shop/BusinessmanInfo"] = c => new { c.Me.Businessman };
            r["/GameTop/GetFightCoinTop"] = c => new { Result = RankEndpoints.Top(c.State.World.FightTop, c.Me, c.Me.LastFightRank) };
            r["/GameTop/GetAdventureSingleCoinTop"] = c => new { Result = RankEndpoints.Top(c.State.World.AdventureTop, c.Me, c.Me.LastAdventureRank) };
        }

        /// <summary>
        /// "{server}" in an IcoUrl is this server's address.
        /// </summary>
        static object GetEvents(Call c)
        {
            List<GameEvent> result = c.State.World.Events.Select(x => new GameEvent
            {
                Type = x.Type,
                EventID = x.EventID,
                EventName = x.EventName,
                EventUrl = x.EventUrl,
                IcoUrl = x.IcoUrl != null ? x.IcoUrl.Replace("{server}", c.BaseUrl) : null,
                StartDate = x.StartDate,
                EndDate = x.EndDate,
                IsPopup = x.IsPopup,
                IsEnabled = x.IsEnabled,
            }).ToList();
            return new { Result = result };
        }
    }
}
