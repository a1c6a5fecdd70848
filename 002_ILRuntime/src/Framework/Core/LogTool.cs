/*
 * Forwards a message to Unity's console as a plain Debug.Log entry.
 */
namespace Framework.Core
{
    public static class LogTool
    {
        public static void Debug(string message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
