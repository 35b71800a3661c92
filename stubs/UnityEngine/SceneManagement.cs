// Stand-in for Unity's scene loading (not rebuilt here): a scene is the builder the host registered under its
// name; loading one at the end of the frame drops every object not kept by DontDestroyOnLoad and runs it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string sceneToLoad;

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void LoadScene(string sceneName)
        {
            sceneToLoad = sceneName;
        }

        internal static void Load()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject go in PlayerLoop.objects.Where(go => !go.destroyed && go.transform.parent == null && !go.keep).ToList())
            {
                go.Destroy();
            }
            Debug.Log("[scene] " + name);
            scenes[name]();
        }
    }
}
