/*
 * Payloads for a new-mail count and a bulletin returned as one string. The advertising request
 * sends Sign and Time strings and gets back only the shared BaseResp fields.
 */
namespace Game.Common.FarmData
{
    public class GetNewMailsReq
    {
    }

    public class GetNewMailsResp : BaseResp
    {
        public int Count;
    }

    public class GetBulletinReq
    {
    }

    public class GetBulletinResp : BaseResp
    {
        public string Result;
    }

    public class GetAdvertisingReq
    {
        public string Sign;
        public string Time;
    }

    public class GetAdvertisingResp : BaseResp
    {
    }
}
