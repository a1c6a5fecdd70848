// Stand-in for the WeChat SDK wrapper's result codes.
namespace Framework.Native.WeChat
{
    public enum WXErrCode
    {
        WXSuccess = 0,
        WXErrCodeUserCancel = -2,
    }
}
