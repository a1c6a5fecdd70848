/*
 * Plain class with two public int fields, PlayerID and Type.
 */
using System;

namespace Game.Common.FarmNetData
{
    public class ExitRoomData
    {
        public int PlayerID;
        public int Type;
    }
}
