// Stand-in for Unity: scenes by build index, rebuilt by a builder the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        private static Scene active;
        internal static int pendingLoad = -1;

        /// <summary>Host side: registers the builder that makes a scene's objects.</summary>
        public static void Register(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>Loads at the end of the current frame, as Unity does.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            pendingLoad = sceneBuildIndex;
        }

        /// <summary>Host side: unloads the scene's objects and builds the scene at once.</summary>
        public static void LoadSceneNow(int sceneBuildIndex)
        {
            pendingLoad = -1;
            if (!scenes.TryGetValue(sceneBuildIndex, out KeyValuePair<string, Action> scene))
            {
                Debug.LogError("Scene " + sceneBuildIndex + " is not registered");
                return;
            }
            Engine.UnloadScene();
            active = new Scene { buildIndex = sceneBuildIndex, name = scene.Key };
            Engine.BeginSceneLoad();
            try
            {
                scene.Value();
            }
            finally
            {
                Engine.EndSceneLoad();
            }
        }

        internal static void Clear()
        {
            scenes.Clear();
            active = new Scene();
            pendingLoad = -1;
        }
    }
}
