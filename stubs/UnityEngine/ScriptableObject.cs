// Stand-in for Unity's engine (see README): ScriptableObject, the base of data assets.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = "";
            return asset;
        }
    }
}
