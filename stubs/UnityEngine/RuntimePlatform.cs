// Stand-in for Unity's engine (see README): RuntimePlatform, the platforms Application.platform can name.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        LinuxPlayer = 13,
    }
}
