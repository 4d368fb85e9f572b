// Stand-in for UnityEngine.AddressableAssets.Addressables (Unity package): loads keys as files of an asset folder, or the host's registered prefabs.
using System;
using System.IO;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        /// <summary>Folder the keys are relative to (setting STANDIN_ASSETS).</summary>
        public static string AssetFolder = Environment.GetEnvironmentVariable("STANDIN_ASSETS") ?? "";

        /// <summary>Loads on the next frame, like Unity, which never completes a load in the calling frame.</summary>
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key)
        {
            var operation = new LoadOperation<T>();
            EngineLoop.Post(() =>
            {
                object result = Load(typeof(T), key == null ? "" : key.ToString());
                if (result == null)
                    Debug.LogError("Addressables: cannot load key '" + key + "' as " + typeof(T).Name);
                operation.Complete((T)result);
            });
            return new AsyncOperationHandle<T>(operation);
        }

        static object Load(Type type, string key)
        {
            if (type == typeof(GameObject))
                return Resources.Load<GameObject>(key);
            string path = Path.Combine(AssetFolder, key);
            if (!File.Exists(path))
                return null;
            if (type == typeof(TextAsset))
                return new TextAsset(File.ReadAllText(path));
            if (type == typeof(Texture2D))
            {
                var texture = new Texture2D(2, 2);
                return texture.LoadImage(File.ReadAllBytes(path)) ? texture : null;
            }
            return null;
        }
    }
}
