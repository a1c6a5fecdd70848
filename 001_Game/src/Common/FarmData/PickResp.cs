namespace Game.Common.FarmData
{
    /// <summary>
    /// 采摘请求响应
    /// </summary>
    public class PickResp : BaseResp
    {
    }
}
