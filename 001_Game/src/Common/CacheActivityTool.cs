/*
 * Downloads activity images over HTTP, turns them into sprites, writes PNG copies under the
 * persistent data folder, and keeps every sprite it produces in a static dictionary keyed by
 * sprite name. GetActivityNetSprite runs the download coroutine on CoroutineManager, while
 * LoadActivitySprite answers from the dictionary first and otherwise reads the saved file back
 * from disk. Both paths replace any existing dictionary entry with the newest sprite. The file
 * name and the dictionary key are the same spriteName, so a sprite saved by a download can later
 * be found by LoadActivitySprite. On failure the caller's callback receives null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Framework.Core;

namespace Game.Common
{
    public class CacheActivityTool
    {
        public static bool isLoaded = false;
        /// <summary>
        /// Shared by the download path and the local-load path; a key holds the last sprite
        /// produced for that name.
        /// </summary>
        private static Dictionary<string, Sprite> activitySpriteDict = new Dictionary<string, Sprite>();
        /// <summary>
        /// Ends with a slash so that appending spriteName directly yields the file path used both
        /// for saving and for loading.
        /// </summary>
        public static string ActivityPath = Application.persistentDataPath + "/Activity/";

        /// <summary>
        /// Returns at once and delivers the result through onCompleted on a later frame; it does
        /// not check the dictionary first, so each call downloads again.
        /// </summary>
        public static void GetActivityNetSprite(string spriteName, string url, Action<Sprite> onCompleted)
        {
            IEnumerator startLoadSprite = StartLoadActivitySprite(spriteName, url, onCompleted);
            Manager<CoroutineManager>.Instance.StartCoroutine(startLoadSprite);
        }

        private static IEnumerator StartLoadActivitySprite(string spriteName, string url, Action<Sprite> onCompleted)
        {
            UnityWebRequest request = UnityWebRequest.Get(url);
            // A readable texture is required because SaveActivitySpriteToLocal calls EncodeToPNG
            // on it.
            DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
            request.downloadHandler = texDl;
            UnityWebRequestAsyncOperation op = request.SendWebRequest();
            yield return op;
            // Waits on the handler itself as well as the request before its texture is read.
            yield return new WaitUntil(() => texDl.isDone);
            // On a network error the callback gets null and nothing is saved or cached.
            if (!request.isNetworkError)
            {
                //此处返回存到本地，并存到字典
                Texture2D tex = texDl.texture;
                Sprite sp = DealWithTex(tex);
                if (onCompleted != null)
                {
                    // The callback runs before the PNG is written and the dictionary is updated.
                    onCompleted(sp);
                }
                SaveActivitySpriteToLocal(spriteName, tex);
                // Remove-then-Add overwrites an earlier entry; a plain Add would throw on a
                // duplicate key.
                if (activitySpriteDict.ContainsKey(spriteName))
                {
                    activitySpriteDict.Remove(spriteName);
                }
                activitySpriteDict.Add(spriteName, sp);
            }
            else
            {
                if (onCompleted != null)
                {
                    onCompleted(null);
                }
            }
        }

        private static void SaveActivitySpriteToLocal(string spriteName, Texture2D texture)
        {
            // The texture is re-encoded, so the file holds PNG data whatever extension spriteName
            // carries.
            byte[] bytes = texture.EncodeToPNG();
            if (!Directory.Exists(ActivityPath))
            {
                Directory.CreateDirectory(ActivityPath);
            }
            string path = ActivityPath + spriteName;
            // The path is ActivityPath plus spriteName, matching the path LoadActivitySprite
            // builds.
            FileStream file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            file.Write(bytes, 0, bytes.Length);
            file.Flush();
            file.Close();
            Debug.Log("Saved texture");
        }

        /// <summary>
        /// Has to be started as a coroutine by the caller; FarmTool starts it on CoroutineManager.
        /// A dictionary hit delivers the cached sprite in the first step without touching the disk.
        /// </summary>
        public static IEnumerator LoadActivitySprite(string spriteName, Action<Sprite> onCompleted)
        {
            if (activitySpriteDict.ContainsKey(spriteName))
            {
                Debug.Log("Load Dict Sprite");
                if (onCompleted != null)
                {
                    onCompleted(activitySpriteDict[spriteName]);
                }
                yield break;

            }
            string path = "file:///" + ActivityPath + spriteName;
            WWW www = new WWW(path);
            // Polls once per frame until the read finishes.
            while (!www.isDone)
            {
                yield return null;
            }

            // Any read error, such as a missing file, leaves tex null and leads to the null
            // callback below.
            Texture2D tex = string.IsNullOrEmpty(www.error) ? www.texture : null;
            www.Dispose();
            Debug.Log("Loaded texture");
            if (tex == null)
            {
                Debug.LogWarning("Don't exit text");
                if (onCompleted != null)
                {
                    onCompleted(null);
                }
            }
            else
            {
                // The sprite read from disk is cached so later calls for this name hit the
                // dictionary.
                Sprite sp = DealWithTex(tex);
                if (activitySpriteDict.ContainsKey(spriteName))
                {
                    activitySpriteDict.Remove(spriteName);
                }
                activitySpriteDict.Add(spriteName, sp);
                if (onCompleted != null)
                {
                    onCompleted(sp);
                }
            }
        }

        private static Sprite DealWithTex(Texture2D tex)
        {
            // Covers the whole texture with the pivot at its centre.
            return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }
}
