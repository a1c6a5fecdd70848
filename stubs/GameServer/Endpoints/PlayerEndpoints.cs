// Stand-in for the game server: /Player/* (guest login and the player's own data).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public static class PlayerEndpoints
    {
        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/Player/Login"] = Login;
            r["/Player/GetMyInfo"] = c => new { c.Me.Player };
        }

        /// <summary>
        /// The guest id the client kept logs into that player (made anew if the server doesn't know it); 0 makes a new one.
        /// </summary>
        static object Login(Call c)
        {
            int id = c.Int("PlayerID");
            PlayerState ps;
            bool isNew = false;
            if (id <= 0 || c.State.Players.TryGetValue(id, out ps) == false)
            {
                ps = c.State.CreatePlayer(id);
                isNew = c.State.NewGuestIsNew;
            }
            Player player = ps.Player;
            player.LoginCount++;
            player.LastLoginTime = Json.Now();
            player.DeviceModel = c.Str("DeviceModel");
            player.DeviceID = c.Str("DeviceID");
            return new { SessionID = c.State.NewSession(player.PlayerID), player.PlayerID, AccessToken = "", IsNew = isNew };
        }
    }
}
