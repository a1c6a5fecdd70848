// Stand-in for the game server: the state of sign-in, daily tasks and invites.
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerState
    {
        // Null until the first check-in.
        public PlayerSignin SignInfo;
        // 0-6 the normal row, 7-13 the paid row.
        public List<QuestView> SignQuests = new List<QuestView>();
        public int SignPay;
        // Friends who joined through the player's invite link; share quests 301.. count them.
        public int Invites;
        // Share quests claimed, in order from 301.
        public int ShareClaimed;
    }

    public partial class WorldState
    {
        // Daily tasks a refresh draws from.
        public List<Quest> DailyQuestPool = new List<Quest>();
    }
}
