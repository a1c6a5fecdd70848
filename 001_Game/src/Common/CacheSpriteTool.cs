/*
 * Keeps an in-memory cache of sprites keyed by their download URL, with nothing written to disk.
 * GetNetSprite answers a cache hit at once, inside the caller's own call, and starts a download
 * coroutine on CoroutineManager for a miss. The coroutine builds a full-texture sprite, stores it
 * under the URL and hands it to the callback. A failed download passes null to the callback and
 * caches nothing, so the next request tries again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Framework.Core;

namespace Game.Common
{
    public class CacheSpriteTool
    {
        private static Dictionary<string, Sprite> spriteDict = new Dictionary<string, Sprite>();

        public static void GetNetSprite(string url, Action<Sprite> onCompleted)
        {
            // A hit runs the callback synchronously; a miss calls back on a later frame.
            if (spriteDict.ContainsKey(url))
            {
                Sprite sprite = spriteDict[url];
                if (onCompleted != null)
                {
                    onCompleted(sprite);
                }
                return;
            }
            else
            {
                IEnumerator startLoadSprite = StartLoadSprite(url, onCompleted);

                Manager<CoroutineManager>.Instance.StartCoroutine(startLoadSprite);
            }
        }

        private static IEnumerator StartLoadSprite(string url, Action<Sprite> onCompleted)
        {
            UnityWebRequest request = UnityWebRequest.Get(url);
            // Requests a readable texture from the handler.
            DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
            request.downloadHandler = texDl;
            UnityWebRequestAsyncOperation op = request.SendWebRequest();
            yield return op;
            yield return new WaitUntil(() => texDl.isDone);
            // On a network error nothing is stored and the callback gets null.
            if (!request.isNetworkError)
            {
                Texture2D tex = texDl.texture;
                // Full texture with a centred pivot.
                Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                // The indexer overwrites, so two overlapping downloads of the same URL leave the
                // later sprite cached instead of throwing.
                spriteDict[url] = sprite;
                if (onCompleted != null)
                {
                    onCompleted(sprite);
                }
            }
            else
            {
                if (onCompleted != null)
                {
                    onCompleted(null);
                }
            }
        }
    }
}
