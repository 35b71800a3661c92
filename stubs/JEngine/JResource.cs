// Stand-in for JEngine's resource loader (JEngine.Core; not served by NuGet): returns the asset that the host
// registered under a path, as the editor would have built it into a bundle.
using System.Collections.Generic;
using UnityEngine;

namespace JEngine.Core
{
    public static class JResource
    {
        public enum MatchMode
        {
            AutoMatch,
        }

        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
        }

        public static T LoadRes<T>(string path, MatchMode mode = MatchMode.AutoMatch) where T : Object
        {
            return assets.TryGetValue(path, out Object asset) ? asset as T : null;
        }
    }
}
