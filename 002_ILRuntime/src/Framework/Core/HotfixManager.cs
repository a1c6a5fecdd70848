using System.IO;
using UnityEngine;

namespace Framework.Core
{
    /// <summary>
    /// Loads the hot-update assembly into the ILRuntime domain and invokes its entry. The game
    /// reads m_appDomain by reflection, so the field keeps that name.
    /// </summary>
    public class HotfixManager
    {
        private ILRuntime.Runtime.Enviorment.AppDomain m_appDomain;
        private MemoryStream m_dllStream;

        internal ILRuntime.Runtime.Enviorment.AppDomain AppDomain
        {
            get { return m_appDomain; }
        }

        /// <summary>
        /// Game.dll is read from the streaming assets; without it nothing starts.
        /// </summary>
        public void Start()
        {
            string path = Path.Combine(Application.streamingAssetsPath, "Game.dll");
            if (!File.Exists(path))
            {
                Debug.LogError("Hot-update assembly not found: " + path);
                return;
            }
            m_appDomain = new ILRuntime.Runtime.Enviorment.AppDomain();
            // The domain reads from the stream as it goes, so the stream stays open.
            m_dllStream = new MemoryStream(File.ReadAllBytes(path));
            m_appDomain.LoadAssembly(m_dllStream);
            ILRuntime.Runtime.Generated.CLRBindings.Initialize(m_appDomain);
            m_appDomain.Invoke("Game.Main", "Start", null, null);
        }
    }
}
