// Stand-in for Unity's engine (see README): ScriptableObject, the base of data assets.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
