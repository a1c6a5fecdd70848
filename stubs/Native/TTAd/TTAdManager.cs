// Stand-in for the ad SDK wrapper: every reward video counts as watched.
using System;
using UnityEngine;

namespace Framework.Native.TTAd
{
    public class TTAdManager
    {
        public const int REWARDVIDEO_REWARD = 1;

        private static readonly TTAdManager instance = new TTAdManager();

        public static TTAdManager Instance
        {
            get { return instance; }
        }

        public Action<int> OnRewardVideoAdLoad;
        public Action<int> OnRewardVideoAdAction;

        /// <summary>
        /// Reports on the next frame through OnRewardVideoAdAction that the video was watched.
        /// </summary>
        public void ShowAdRewardVideo()
        {
            Debug.Log("Reward video shown");
            NativeCallback.Later(() =>
            {
                if (OnRewardVideoAdAction != null)
                {
                    OnRewardVideoAdAction(REWARDVIDEO_REWARD);
                }
            });
        }
    }
}
