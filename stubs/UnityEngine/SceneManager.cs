// Stand-in for Unity's UnityEngine.SceneManagement: scenes registered by the host, loaded one at a time.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        private readonly int handle;

        internal Scene(int buildIndex)
        {
            handle = buildIndex + 1;
        }

        public int buildIndex => handle - 1;

        public string name => World.scenes.TryGetValue(buildIndex, out SceneEntry e) && handle != 0 ? e.name : null;

        /// <summary>
        /// The path is made from the name under a fixed Assets/Scenes folder, whereas Unity gives
        /// the scene's real asset path.
        /// </summary>
        public string path => IsValid() ? "Assets/Scenes/" + name + ".unity" : null;

        public bool IsValid() => handle != 0;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount => 1;

        public static int sceneCountInBuildSettings => World.scenes.Count;

        public static Scene GetActiveScene() => World.activeScene;

        public static Scene GetSceneAt(int index)
        {
            if (index != 0)
            {
                throw new ArgumentException("Invalid index: " + index);
            }
            return World.activeScene;
        }

        /// <summary>Loads (Single) at the end of the current frame; between frames at once (after the scene being loaded, if any).</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!World.scenes.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            World.pendingScene = sceneBuildIndex;
            if (!World.inFrame)
            {
                World.LoadPending();
            }
        }

        internal static void Raise(Scene old, Scene now)
        {
            if (old.IsValid())
            {
                Call(() => sceneUnloaded?.Invoke(old));
            }
            // sceneLoaded always reports Single here, since LoadScene takes no mode and nothing is
            // loaded additively.
            Call(() => sceneLoaded?.Invoke(now, LoadSceneMode.Single));
            Call(() => activeSceneChanged?.Invoke(old, now));
        }

        private static void Call(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                World.Report(e);
            }
        }
    }
}
