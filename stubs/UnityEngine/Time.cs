// Stand-in for UnityEngine (Unity engine): written from the game's calls, not Unity's code.
namespace UnityEngine
{
    // Simulated time: each Engine.Step advances it by Engine.frameTime (scaled by timeScale for game time).
    public class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static float s_DeltaTime = 1f / 30f;
        internal static float s_UnscaledDeltaTime = 1f / 30f;
        internal static int s_FrameCount;
        static float s_TimeScale = 1f;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        /// <summary>
        /// This stub advances only by simulated frames in Advance, unlike Unity, where it follows
        /// the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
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
            s_FrameCount = 0;
            s_TimeScale = 1f;
            s_DeltaTime = frame;
            s_UnscaledDeltaTime = frame;
        }
    }
}
