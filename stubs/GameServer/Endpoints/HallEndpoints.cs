// Stand-in for the game server: what the Hall and its top bar ask for on opening (notices, merchant, ranks, claiming a daily task).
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
            r["/Quest/CompleteTaskDaily"] = CompleteTaskDaily;
            r["/GameTop/GetFightCoinTop"] = c => new { Result = RankEndpoints.Top(c.State.World.FightTop, c.Me, c.Me.LastFightRank) };
            r["/GameTop/GetAdventureSingleCoinTop"] = c => new { Result = RankEndpoints.Top(c.State.World.AdventureTop, c.Me, c.Me.LastAdventureRank) };
        }

        /// <summary>
        /// Claims a delivered daily task (state 3 -> 2): its rewards go to the player.
        /// </summary>
        static object CompleteTaskDaily(Call c)
        {
            int index = c.Me.PlayerQuests.FindIndex(x => x.QuestID == c.Int("QuestID"));
            if (index < 0 || c.Me.PlayerQuests[index].State != 3)
            {
                return Api.Error(400, "任务未完成");
            }
            c.Me.PlayerQuests[index].State = 2;
            c.Me.Quests[index].RewardItems.ForEach(x => MailEndpoints.Gain(c, x));
            return new { c.Me.Businessman };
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
