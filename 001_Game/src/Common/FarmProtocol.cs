/*
 * String constants naming message methods. They fit SignalRNet.Subscribe, which keys handlers by
 * such strings and matches them against the Method field of each incoming JSON message. Being
 * const, the values are copied into calling code at compile time.
 */
namespace Game.Common
{ 
    public class FarmProtocol
    {
        //客户端接收服务端协议：（与ReceivePlayerData搭配使用）
        public const string ReceivePlayer = "ReceivePlayer";
        //开始游戏
        public const string StartGame = "StartGame";
        //设置英雄模型
        public const string SetModel = "SetModel";
        //取消自动
        public const string CancelAuto = "CancelAuto";
        //发放奖励
        public const string Settlement = "Settlement";
        //退出房间
        public const string ExitRoom = "ExitRoom";
        //断开连接
        public const string LeaveGame = "LeaveGame";
        //玩家重新连接
        public const string ConnectionPlayer = "ConnectionPlayer";
        //矿洞击杀玩家
        public const string Mining = "Mining";
    }
}
