// Stand-in for Unity's engine (see README): DownloadHandlerBuffer, keeps a finished request's body.
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
