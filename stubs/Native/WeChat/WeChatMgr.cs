// Stand-in for the WeChat SDK wrapper: payment answers unpaid; share and mini programs log what they would open.
using System;
using UnityEngine;

namespace Framework.Native.WeChat
{
    public class WeChatMgr
    {
        /// <summary>
        /// The code Pay answers with: unpaid unless a test sets another.
        /// </summary>
        public static int PayAnswer = (int)WXErrCode.WXErrCodeUserCancel;

        private static readonly WeChatMgr instance = new WeChatMgr();

        public static WeChatMgr Instance
        {
            get { return instance; }
        }

        public Action<int, string> OnWeChatPayCallback;
        public Action<string> OnWeChatMiniCallback;

        /// <summary>
        /// Answers on the next frame through OnWeChatPayCallback with PayAnswer and the prepay id.
        /// </summary>
        public void Pay(string appId, string partnerId, string prepayId, string nonce, string timeStamp, string package, string sign)
        {
            Debug.Log("WeChat pay: " + prepayId);
            int code = PayAnswer;
            NativeCallback.Later(() =>
            {
                if (OnWeChatPayCallback != null)
                {
                    OnWeChatPayCallback(code, prepayId);
                }
            });
        }

        public void LaunchMiniProgram(string id, string path)
        {
            Debug.Log("WeChat would open mini program " + id + " at " + path);
        }

        public void ShareUrl(string title, string url, string content, int scene)
        {
            Debug.Log("WeChat would share \"" + title + "\" " + url + " (" + content + ") to scene " + scene);
        }
    }
}
