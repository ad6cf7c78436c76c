// Stand-in of the Unity engine: Time, on the simulated clock of the player loop (never the wall clock).
namespace UnityEngine
{
    public class Time
    {
        internal static double now, unscaledNow, fixedNow;
        internal static float delta, unscaledDelta;
        internal static bool inFixed;
        static float scale = 1f;
        static int frames;

        /// <summary>In FixedUpdate, fixedDeltaTime.</summary>
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float time { get { return (float)(inFixed ? fixedNow : now); } }
        public static float unscaledTime { get { return (float)unscaledNow; } }
        /// <summary>
        /// Unity reads the real clock here, and it keeps running while time is paused; this stub
        /// returns the simulated unscaled time.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledNow; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
        public static int frameCount { get { return frames; } }

        internal static void BeginFrame()
        {
            frames++;
            unscaledDelta = Engine.frameTime;
            unscaledNow += Engine.frameTime;
            delta = Engine.frameTime * scale;
            now += delta;
        }
        internal static void Reset()
        {
            now = unscaledNow = fixedNow = 0;
            delta = unscaledDelta = 0f;
            inFixed = false;
            scale = 1f;
            frames = 0;
            fixedDeltaTime = 0.02f;
        }
    }

    /// <summary>Landscape 1920 x 1080 unless the host sets otherwise.</summary>
    public class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
