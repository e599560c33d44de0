// Stand-in for the Unity engine (not rebuilt): SceneManager over the scenes the host registers in build order
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    // LoadScene happens at the start of the next frame (EngineHost.Frame).
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCountInBuildSettings => Runtime.scenes.Count;

        public static Scene GetActiveScene()
            => new Scene { buildIndex = Runtime.activeScene, name = Runtime.activeScene >= 0 ? Runtime.scenes[Runtime.activeScene].name : "" };

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Runtime.scenes.Count)
                Debug.LogError("Scene with build index: " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
            else Runtime.pendingScene = sceneBuildIndex;
        }

        /// <summary>
        /// Only the bare scene name matches; unlike Unity, a scene path is not accepted.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            int i = Runtime.scenes.FindIndex(s => s.name == sceneName);
            if (i < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            else Runtime.pendingScene = i;
        }

        internal static void RaiseLoaded()
        {
            if (sceneLoaded == null) return;
            var scene = GetActiveScene();
            foreach (UnityAction<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
                Runtime.Guard(() => h(scene, LoadSceneMode.Single), "sceneLoaded");
        }

        internal static void Reset() => sceneLoaded = null;
    }
}
