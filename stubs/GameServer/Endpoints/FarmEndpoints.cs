// Stand-in for the game server: bag and farm.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class FarmEndpoints
    {
        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/PlayerBag/ShowMyBag"] = c => new { c.Me.Items };
            r["/Farm/GetFarm"] = GetFarm;
        }

        /// <summary>
        /// Own or another player's farm: unlocked lands in LandNo order from 1.
        /// </summary>
        static object GetFarm(Call c)
        {
            int id = c.Int("PlayerID");
            PlayerState ps;
            if (id != 0 && id != c.Me.Player.PlayerID)
            {
                if (c.State.Players.TryGetValue(id, out ps) == false)
                {
                    return Api.Error(400, "no such player");
                }
            }
            else
            {
                ps = c.Me;
            }
            return new { ps.Farm, Farmlands = ps.Farmlands.OrderBy(x => x.LandNo).ToList(), ps.Player };
        }
    }
}
