// Stand-in for the Tapjoy SDK's Unity side (TapjoyUnity): holds the engine delegates it is handed and prints scene changes.
using System;

namespace TapjoyUnity
{
    // The game's answers to the SDK's questions.
    public abstract class TapjoyRuntimeCallbacks
    {
        // No Fyber user id unless a subclass gives one.
        public virtual string GetFyberUserId()
        {
            return null;
        }
    }
}

namespace TapjoyUnity.Internal
{
    using TapjoyUnity.Internal.UnityCompat;

    public static class ApiBindingAndroid
    {
        internal static bool Installed;

        public static void Install()
        {
            Installed = true;
            Console.WriteLine("[Tapjoy] Android API binding installed");
        }
    }

    // What the SDK knows of the engine: the delegates TapjoyUnityInit assigns, and the scene events it forwards.
    public static class UnityDependency
    {
        public static Func<int> sceneCount;
        public static Func<SceneCompat> GetActiveScene;
        public static Func<int, SceneCompat> GetSceneAt;
        public static Func<object, string> ToJson;

        private static string Open()
        {
            if (sceneCount == null) return string.Empty;
            string active = GetActiveScene == null ? "?" : GetActiveScene().ToString();
            return " (" + sceneCount() + " scene(s) open, active " + active + ")";
        }

        public static void OnActiveSceneChanged(SceneCompat oldScene, SceneCompat newScene)
        {
            Console.WriteLine("[Tapjoy] active scene changed " + oldScene + " -> " + newScene + Open());
        }

        public static void OnSceneLoaded(SceneCompat scene, int mode)
        {
            Console.WriteLine("[Tapjoy] scene loaded " + scene + (mode == 0 ? " Single" : " Additive") + Open());
        }

        public static void OnSceneUnloaded(SceneCompat scene)
        {
            Console.WriteLine("[Tapjoy] scene unloaded " + scene + Open());
        }
    }
}

namespace TapjoyUnity.Internal.UnityCompat
{
    // A copy of a scene's data, so the SDK does not depend on the engine's Scene type.
    public class SceneCompat
    {
        public readonly object scene;
        public readonly bool isValid;
        public readonly int buildIndex;
        public readonly string name;
        public readonly string path;

        public SceneCompat(object scene, bool isValid, int buildIndex, string name, string path)
        {
            this.scene = scene;
            this.isValid = isValid;
            this.buildIndex = buildIndex;
            this.name = name;
            this.path = path;
        }

        public override string ToString()
        {
            return isValid ? buildIndex + " " + name : "(invalid scene)";
        }
    }
}
