/*
 * Declares a request contract that turns a raw response string into a BaseResp.
 */
using UnityEngine;

namespace Game.Common.FarmData
{
    public interface BaseReq
    {
        BaseResp GetResp(string response);
    }
}
