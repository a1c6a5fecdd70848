/*
 * Integer result codes carried in the ErrorCode field of server responses; AnimalDataUpdater
 * accepts a response only when the code equals Success (0) and ignores every other value.
 */
namespace Game.Common
{
    public class ErrorCode
    {
        // 正常
        public const int Success = 0;
        /// <summary>
        /// Ok has the same value as Success, so comparing against either gives the same result.
        /// </summary>
        public const int Ok = Success;
        // 参数错误
        public const int ArgsError = 400;
        // 账号不存在
        public const int PlayerNotExist = 401;
        // 帐号已经存在
        public const int SessionAvaliable = 402;
        // 道具不足
        public const int ItemNotEnough = 403;
        // 无数据
        public const int NoResult = 404;
        // 数据已更新请刷新
        public const int Refresh = 405;
        // 空间不足
        public const int NoSpace = 406;
        // 操作无效
        public const int NoEffectiveOpt = 407;
        // 操作过快
        public const int TooFast = 408;
        // 竞技不在开始时间内
        public const int FightNotStart = 409;
        // 金币不足
        public const int CoinNotEnough = 410;
        // 禁言
        public const int Forbiden = 413;
        // 未通过实名认证
        public const int KYZ_NOPASS_IDENTIFY_USER = 414;

        // 手机号错误
        public const int PhoneNumberError = 502;
        // 阿里云故障
        public const int AliYunError = 502;

        // 服务器执行错误
        public const int ServerError = 500;
        // 服务器通信忙
        public const int NetBusy = 503;
    }
}
