/*
 * Server connection settings as mutable static strings: hub path, server address and download
 * host.
 */
using UnityEngine;

namespace Game.Common
{
    public class GameConfig
    {
        //SignalR服务器URL
        public static string SocketServerUrl = "/chathub";

        public static string ServerUrl = "https://sunlogin.lanmelio.com:1443";

        public static string DownloadUrl = "www.lanmelio.com";
    }
}
