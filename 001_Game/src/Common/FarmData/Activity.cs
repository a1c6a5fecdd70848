/*
 * Request and reply payloads for buying coins, opening treasures and counting opens, buying real
 * products with Mobile and QQ contact fields, and sending feedback. Every reply extends BaseResp,
 * so each one also carries the ErrorCode and Error fields that FarmHttp checks.
 */
namespace Game.Common.FarmData
{
    public class BuyCoinReq
    {
        public int ProductID;
    }
    public class BuyCoinResp : BaseResp
    {
        public int Balance;
        public int GoldBalance;
    }

    public class OpenTreasureReq
    {
        public int ItemID;
    }
    public class OpenTreasureResp : BaseResp
    {
        public int OpenCount;
    }

    public class GetOpenedCountReq
    {
    }
    public class GetOpenedCountResp : BaseResp
    {
        public int OpenCount;
    }

    public class RealProductBuyReq
    {
        public int ProductID;
        public string Mobile;
        public string QQ;
    }

    public class RealProductBuyResp : BaseResp
    {
        public int Balance;
        public int Coin;
    }

    public class FeedbackCommitReq
    {
        // 反馈内容
        public string Content;
        // 角色ID
        public int PlayerID;
    }

    public class FeedbackCommitResp : BaseResp
    {
    }
}
