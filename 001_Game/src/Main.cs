using Framework.Core;

namespace Game
{
    /// <summary>
    /// Hot-update entry: HotfixManager invokes Start once the assembly is loaded.
    /// </summary>
    public static class Main
    {
        public static void Start()
        {
            Module.OpenModule("Login");
        }
    }
}
