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

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }
}
