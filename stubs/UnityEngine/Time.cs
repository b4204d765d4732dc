// Stand-in for UnityEngine (Unity engine): written from the game's calls, not Unity's code.
namespace UnityEngine
{
    // Simulated time: each Engine.Step advances it by Engine.frameTime (scaled by timeScale for game time).
    public class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_LevelLoadTime;
        internal static float s_DeltaTime = 1f / 30f;
        internal static float s_UnscaledDeltaTime = 1f / 30f;
        internal static int s_FrameCount;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = 0.02f;

        public static float time { get { return (float)s_Time; } }
        public static double timeAsDouble { get { return s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static double unscaledTimeAsDouble { get { return s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float smoothDeltaTime { get { return s_DeltaTime; } }
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
        public static double realtimeSinceStartupAsDouble { get { return s_UnscaledTime; } }
        public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }
        public static float fixedTime { get { return (float)s_Time; } }
        public static float fixedUnscaledTime { get { return (float)s_UnscaledTime; } }
        public static int frameCount { get { return s_FrameCount; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = value; }
        }

        internal static void Advance(float frame)
        {
            s_UnscaledDeltaTime = frame;
            s_DeltaTime = frame * s_TimeScale;
            s_UnscaledTime += frame;
            s_Time += s_DeltaTime;
            s_FrameCount++;
        }

        internal static void Reset(float frame)
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_LevelLoadTime = 0;
            s_FrameCount = 0;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_DeltaTime = frame;
            s_UnscaledDeltaTime = frame;
        }
    }
}
