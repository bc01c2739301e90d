/*
 * Connects UnityDependency to Unity's scene API. It installs the Android binding, forwards scene
 * change, load and unload events as SceneCompat wrappers, supplies scene-query delegates, and sets
 * JSON serialization to JsonUtility.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TapjoyUnity.Internal.UnityCompat;

namespace TapjoyUnity.Internal
{
/* Small component for passing delegates to UnityDependency.
 */
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        private static bool initialized = false;

        private void Awake()
        {
            // The static flag makes later instances skip setup, so the scene events are not
            // subscribed twice.
            if (initialized == true)
            {
                return;
            }
            initialized = true;

            ApiBindingAndroid.Install();

            SceneManager.activeSceneChanged += (Scene oldScene, Scene newScene) =>
                UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
            SceneManager.sceneLoaded += (Scene scene, LoadSceneMode mode) =>
                UnityDependency.OnSceneLoaded(Wrap(scene), (int)mode);
            SceneManager.sceneUnloaded += (Scene scene) =>
                UnityDependency.OnSceneUnloaded(Wrap(scene));

            UnityDependency.sceneCount = () => SceneManager.sceneCount;
            UnityDependency.GetActiveScene = () => Wrap(SceneManager.GetActiveScene());
            UnityDependency.GetSceneAt = (int index) => Wrap(SceneManager.GetSceneAt(index));

            UnityDependency.ToJson = JsonUtility.ToJson;
        }

        /// <summary>
        /// Copies the scene's validity, build index, name and path into a SceneCompat, along with
        /// the scene itself.
        /// </summary>
        private static SceneCompat Wrap(Scene scene)
        {
            return new SceneCompat(
                scene,
                scene.IsValid(),
                scene.buildIndex,
                scene.name,
                scene.path
            );
        }
    }
}
