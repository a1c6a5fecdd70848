// Stand-in for the phone SDK wrappers' device utilities: this machine's names; QQ chat logs what it would open.
using System;
using UnityEngine;

namespace Framework.Native.Util
{
    public static class CommonUtil
    {
        public static string DeviceId
        {
            get { return Environment.MachineName; }
        }

        public static string GetDeviceModel()
        {
            return Environment.OSVersion.Platform.ToString();
        }

        public static void OpenQQChat(string qq)
        {
            Debug.Log("Would open QQ chat with " + qq);
        }
    }
}
