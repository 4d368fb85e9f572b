// Stand-in for UnityEngine.Time (engine host): simulated time advanced by EngineLoop.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time;
        internal static int s_FrameCount;

        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return EngineLoop.FrameTime; } }
        public static float unscaledDeltaTime { get { return EngineLoop.FrameTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get { return s_FrameCount; } }
        public static float realtimeSinceStartup { get { return (float)EngineLoop.s_RealTime.Elapsed.TotalSeconds; } }
    }
}
