// Stand-in for Unity's engine (see README): AssetBundle; no art exists, so every asset is a blank placeholder named after the request.
// A bundle file that exists holds the plainest form of a view: its children's paths, one a line, each optionally with its local x y.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<(string, Type), Object> m_Assets = new Dictionary<(string, Type), Object>();
        private string[] m_Shape = new string[0];

        private AssetBundle()
        {
        }

        public static AssetBundle LoadFromFile(string path)
        {
            var bundle = new AssetBundle { name = Path.GetFileName(path) };
            if (File.Exists(path)) bundle.m_Shape = File.ReadAllLines(path);
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        public Object LoadAsset(string name, Type type)
        {
            if (IsNull(this)) return null;
            var key = (name, type);
            if (!m_Assets.TryGetValue(key, out var asset) || IsNull(asset))
            {
                asset = Placeholder(name, type);
                var root = asset as GameObject ?? (asset as Component)?.gameObject;
                foreach (var line in m_Shape)
                {
                    var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (root == null || parts.Length == 0) continue;
                    var child = root.transform.Find(parts[0]);
                    if (parts.Length == 3) child.localPosition = new Vector3(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture));
                }
                m_Assets[key] = asset;
            }
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (var asset in m_Assets.Values) asset.m_Destroyed = true;
            }
            m_Assets.Clear();
            m_Destroyed = true;
        }

        /// <summary>A blank asset of the type asked for: GameObjects (and components) come from an open prefab.</summary>
        internal static Object Placeholder(string name, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = new GameObject(name, true, true) { m_Open = true };
                if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
                return typeof(Transform).IsAssignableFrom(type) ? prefab.transform : prefab.AddComponent(type);
            }
            if (type == typeof(Sprite))
            {
                return new Sprite { name = name, m_Texture = new Texture2D { name = name } };
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }
}
