// Stand-in for the AliPay SDK wrapper: payment answers unpaid.
using System;
using UnityEngine;

namespace Framework.Native.AliPay
{
    public class AliPayMgr
    {
        /// <summary>
        /// The code Pay answers with (the game reads 1 as paid): unpaid unless a test sets another.
        /// </summary>
        public static int PayAnswer = 0;

        private static readonly AliPayMgr instance = new AliPayMgr();

        public static AliPayMgr Instance
        {
            get { return instance; }
        }

        public Action<int, string> OnAliPayPayCallback;

        /// <summary>
        /// Answers on the next frame through OnAliPayPayCallback with PayAnswer.
        /// </summary>
        public void Pay(string orderInfo)
        {
            Debug.Log("AliPay pay: " + orderInfo);
            int code = PayAnswer;
            NativeCallback.Later(() =>
            {
                if (OnAliPayPayCallback != null)
                {
                    OnAliPayPayCallback(code, string.Empty);
                }
            });
        }
    }
}
