// Stand-in for Unity's Addressables and the game's AssetAsyncReferenceManager: one store of assets
// keyed by path. The first load of a key makes an empty asset of the type asked for and keeps it,
// so the host shapes an asset by loading it first and sees the plugin's edits by loading it after.
// Loads are done at once.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<T>
    {
        public AsyncOperationHandle(T result)
        {
            Result = result;
        }

        public T Result { get; }

        public T WaitForCompletion() => Result;

        /// <summary>
        /// The load is already done, so a handler runs as soon as it is added.
        /// </summary>
        public event Action<AsyncOperationHandle<T>> Completed
        {
            add => value(this);
            remove { }
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static readonly Dictionary<string, object> assets = new Dictionary<string, object>();

        public static AsyncOperationHandle<T> LoadAssetAsync<T>(string key)
        {
            if (!assets.TryGetValue(key, out object asset))
            {
                assets[key] = asset = typeof(T) == typeof(GameObject) ? new GameObject(key) : Activator.CreateInstance(typeof(T));
            }

            return new AsyncOperationHandle<T>((T)asset);
        }
    }

    public class AssetReferenceT<T>
    {
        public AssetReferenceT(string guid)
        {
            RuntimeKey = guid;
        }

        public string RuntimeKey { get; }
    }
}

namespace RoR2.ContentManagement
{
    public static class AssetAsyncReferenceManager<T> where T : UnityEngine.Object
    {
        public static AsyncOperationHandle<T> LoadAsset(AssetReferenceT<T> assetReference)
        {
            return Addressables.LoadAssetAsync<T>(assetReference.RuntimeKey);
        }
    }
}
