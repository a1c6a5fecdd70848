// Stand-in for the game server: what the Hall and its top bar ask for on opening (mail, notices, tasks, merchant, ranks).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class HallEndpoints
    {
        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/Mail/GetNewMails"] = c => new { Count = c.Me.Mails.Count(IsNew) };
            r["/Mail/GetMyMails"] = c => new { Mails = c.Me.Mails.Where(x => x.MailID > c.Int("MinMailID") && x.MailState != 4).ToList() };
            r["/GameEvent/GetEvents"] = GetEvents;
            r["/Bulletin/GetBulletin"] = c => new { Result = c.State.World.Bulletin };
            r["/Quest/TaskDaily"] = c => new { c.Me.PlayerQuests, c.Me.Quests, c.Me.RefshTaskMoney };
            r["/Quest/ListTreasureAchieve"] = c => new { List = c.Me.TreasureQuests };
            r["/Shop/BusinessmanInfo"] = c => new { c.Me.Businessman };
            r["/AdventureSingle/RoomInfo"] = c => new { };
            r["/GameTop/GetFightCoinTop"] = c => new { Result = RankEndpoints.Top(c.State.World.FightTop, c.Me, c.Me.LastFightRank) };
            r["/GameTop/GetAdventureSingleCoinTop"] = c => new { Result = RankEndpoints.Top(c.State.World.AdventureTop, c.Me, c.Me.LastAdventureRank) };
        }

        /// <summary>
        /// Unread, or read with items still to take (as the Hall's mail dot counts).
        /// </summary>
        static bool IsNew(PlayerMail mail)
        {
            return mail.MailState == 0 || (mail.MailState == 1 && mail.MailItems.Count > 0);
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
