/*
 * Plain class holding a single EventLog, the type declared beside ReceivePlayer.
 */
namespace Game.Common.FarmNetData
{
    public class MiningData
    {
        public EventLog EventLog;
    }
}
