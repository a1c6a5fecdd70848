using System;
using System.Collections;
using Framework.Core;
using UnityEngine.Networking;

namespace Framework.Net.Http
{
    /// <summary>
    /// Sends UnityWebRequests and calls back on the main thread with (error, text): error is null
    /// on success, text is null on failure.
    /// </summary>
    public static class HttpClient
    {
        public static void Get(string url, Action<string, string> onResponse)
        {
            Request(UnityWebRequest.Get(url), onResponse);
        }

        /// <summary>
        /// The request stays readable in the callback, e.g. its response headers.
        /// </summary>
        public static void Request(UnityWebRequest request, Action<string, string> onResponse)
        {
            Manager<CoroutineManager>.Instance.StartCoroutine(Send(request, onResponse));
        }

        private static IEnumerator Send(UnityWebRequest request, Action<string, string> onResponse)
        {
            yield return request.SendWebRequest();
            if (onResponse == null)
            {
                yield break;
            }
            if (request.isNetworkError || request.isHttpError)
            {
                onResponse(request.error, null);
            }
            else
            {
                onResponse(null, request.downloadHandler.text);
            }
        }
    }
}
