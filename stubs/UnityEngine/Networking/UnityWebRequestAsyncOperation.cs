// Stand-in for Unity's engine (see README): UnityWebRequestAsyncOperation, done when its request is.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }
}
