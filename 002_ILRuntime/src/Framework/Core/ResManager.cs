/*
 * Loads assets by name for native code and, through the generated binding, for interpreted
 * scripts. Both loaders add the .unity3d suffix before calling XLAssetManager. Load returns the
 * asset at once, or null when loading throws or the asset is not a T. LoadAsync yields the async
 * load and hands the asset back through the given ResourcesHolder.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.U2D;

namespace Framework.Core
{
    //资源管理器
    public class ResManager
    {
        public static ResManager Instance
        {
            get { return Manager<ResManager>.Instance; }
        }

        //加载资源
        public T Load<T>(string fileName) where T : UnityEngine.Object
        {
            try
            {
                fileName = MiniUtility.StrConcat(fileName, ".unity3d");
                return XL.XLAssetManager.LoadAssetFromFile(fileName).asset as T;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);
                return null;
            }
        }
        //加载资源协程方式返回
        public IEnumerator LoadAsync<T>(string fileName, ResourcesHolder<T> callBack) where T : UnityEngine.Object
        {
            fileName = MiniUtility.StrConcat(fileName, ".unity3d");
            yield return XL.XLAssetManager.LoadAssetFromFileAsync(fileName, T2=>
            {
                // An asset that is not a T stores null in the holder.
                callBack.asset = T2.asset as T;
            });
        }
    }
}
