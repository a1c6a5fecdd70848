/*
 * Plain class wrapping one ReceivePlayer, which holds event logs and a player.
 */
using LitJson;
using Game.Common.FarmData;

namespace Game.Common.FarmNetData
{
    public class ReceivePlayerData
    {
        public ReceivePlayer ReceivePlayer;
    }
}
