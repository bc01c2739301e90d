// Stand-in for Unity's Time: frame timing driven by the engine loop (real time, capped at 1/3 s per frame).
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => World.deltaTime;
        public static float unscaledDeltaTime => World.unscaledDeltaTime;
        public static float time => World.time;
        public static float unscaledTime => World.unscaledTime;
        public static float realtimeSinceStartup => (float)World.clock.Elapsed.TotalSeconds;
        public static int frameCount => World.frameCount;

        public static float timeScale
        {
            get => World.timeScale;
            set => World.timeScale = value;
        }
    }
}
