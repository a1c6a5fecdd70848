using UnityEngine;

namespace Framework.Core
{
    /// <summary>
    /// Runs coroutines for plain objects (modules, tools) that have no MonoBehaviour of their own.
    /// </summary>
    public class CoroutineManager : MonoBehaviour
    {
    }
}
