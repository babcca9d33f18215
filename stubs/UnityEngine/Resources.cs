// Stand-in for Unity: Resources.Load from assets the host registers by path.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Host side: makes an asset loadable under a Resources path.</summary>
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
        }

        public static void Clear()
        {
            assets.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return assets.TryGetValue(path, out Object asset) ? asset as T : null;
        }
    }
}
