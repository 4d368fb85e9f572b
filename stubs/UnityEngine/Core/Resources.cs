// Stand-in for UnityEngine.Resources (engine host): serves the prefabs and assets the host registers.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        /// <summary>Host side: makes an object loadable under path. A GameObject becomes a prefab asset
        /// (outside the scene: no messages, not found by Find).</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                go.transform.SetParent(null, false);
                go.m_IsAsset = true;
            }
            s_Assets[path] = asset;
        }

        public static Object Load(string path) { return s_Assets.TryGetValue(path, out var o) ? o : null; }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }
}
