// Stand-in for Unity's engine (see README): Application, the program's paths, platform and quit.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("FARM_DATA");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// This stub always reports LinuxPlayer, whatever machine runs it, while Unity reports the
        /// actual platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// This stub only logs the URL, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }
    }
}
