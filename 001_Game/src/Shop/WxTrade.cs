/*
 * Plain data holder for the fields of a WeChat payment request; it has no logic of its own.
 */
namespace Game.Shop
{
    /// <summary>
    /// 微信支付数据类
    /// </summary>
    public class WxTrade
    {
        public string AppId;
        public string PartnerId;
        public string PrepayId;
        public string Package;
        public string NonceStr;
        public int TimeStamp;
        public string Sign;

        public WxTrade()
        {

        }
    }
}
