using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace XL
{
    /// <summary>
    /// Loads assets from asset bundle files under the streaming assets, one asset per file, and
    /// keeps what it loaded. The asset's type follows its folder: "Textures/" sprites, "Audios/"
    /// audio clips, anything else a prefab.
    /// </summary>
    public static class XLAssetManager
    {
        private static readonly Dictionary<string, XLAsset> assets = new Dictionary<string, XLAsset>();

        public static XLAsset LoadAssetFromFile(string fileName)
        {
            XLAsset loaded;
            if (assets.TryGetValue(fileName, out loaded))
            {
                return loaded;
            }
            AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, fileName));
            loaded = new XLAsset();
            if (bundle != null)
            {
                loaded.asset = bundle.LoadAsset(Path.GetFileNameWithoutExtension(fileName), AssetType(fileName));
                bundle.Unload(false);
            }
            assets[fileName] = loaded;
            return loaded;
        }

        /// <summary>
        /// Yield it in a coroutine; callback gets the asset before it ends.
        /// </summary>
        public static IEnumerator LoadAssetFromFileAsync(string fileName, Action<XLAsset> callback)
        {
            yield return null;
            XLAsset loaded = LoadAssetFromFile(fileName);
            if (callback != null)
            {
                callback(loaded);
            }
        }

        private static Type AssetType(string fileName)
        {
            string path = fileName.Replace('\\', '/');
            if (path.StartsWith("Textures/", StringComparison.OrdinalIgnoreCase))
            {
                return typeof(Sprite);
            }
            if (path.StartsWith("Audios/", StringComparison.OrdinalIgnoreCase))
            {
                return typeof(AudioClip);
            }
            return typeof(GameObject);
        }
    }
}
