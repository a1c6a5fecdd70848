/*
 * Declares ReceivePlayer, which pairs a list of EventLog entries with an AdventurePlayer, and
 * EventLog itself, a flat record whose buffEventLogs field can nest further EventLog lists.
 */
using Game.Common.FarmData;
using System.Collections.Generic;

namespace Game.Common.FarmNetData
{
    public class ReceivePlayer
    {
        public List<EventLog> Logs;
        public AdventurePlayer Player;
    }
    public class EventLog
    {
        public int PlayerID;
        public int HP;
        public int Step;
        public int Type;
        public int Enum;
        public string Content;
        public List<Buff> Buff;
        public List<EventLog> buffEventLogs;
    }
}
