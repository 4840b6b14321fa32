// Stand-in for the Unity engine: Time (advanced by Engine.Frame).
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float realDeltaTime)
        {
            unscaledDeltaTime = realDeltaTime;
            // Unlike Unity, the step is not capped by a maximum delta time.
            deltaTime = realDeltaTime * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            timeScale = 1f;
        }
    }
}
