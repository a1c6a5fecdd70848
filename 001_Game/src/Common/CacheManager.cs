/*
 * A process-wide static store of objects keyed by string and shared by every caller. The keyless
 * generic overloads use the type's short Name as the key, so two types with the same short name
 * share one slot. A value stored under a string key such as "LiveStocks" can be read only through
 * the string overloads.
 */
using System.Collections.Generic;

namespace Game.Common
{
    /// <summary>
    /// 缓存
    /// 保存异步加载未加载完成就取消了，的数据
    /// </summary>
    public class CacheManager
    {
        // 缓存Dic
        static Dictionary<string, object> cacheDict = new Dictionary<string, object>();

        public static T GetData<T>()
        {
            string key = typeof(T).Name;
            if (cacheDict.ContainsKey(key)) {
                object value = cacheDict[key];
                // A stored null yields default(T) instead of being cast, which matters when T is a
                // value type.
                if (value == null) return default(T);
                return (T)value;
            } else {
                return default(T);
            }
        }

        public static void SetData<T>(T data)
        {
            cacheDict[typeof(T).Name] = data;
        }

        public static T GetData<T>(string key)
        {
            if (cacheDict.ContainsKey(key)) {
                object value = cacheDict[key];
                // The cast is unchecked: a stored value of another type throws
                // InvalidCastException.
                return (T)value;
            } else {
                return default(T);
            }
        }

        public static void SetData(string key, object data)
        {
            cacheDict[key] = data;
        }

        public static T RemoveData<T>()
        {
            string key = typeof(T).Name;
            if (cacheDict.ContainsKey(key)) {
                object value = cacheDict[key];
                cacheDict.Remove(key);
                // The entry is removed before the cast, so a failing cast still leaves it gone.
                return (T)value;
            } else {
                return default(T);
            }
        }
    }
}
