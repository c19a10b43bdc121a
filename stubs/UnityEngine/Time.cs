// Stand-in for UnityEngine.Time (Unity engine frame clock: 60 frames a second), written for this project's callers.
namespace UnityEngine
{
    public static class Time
    {
        const float Step = 1f / 60f;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => Step * timeScale;
        public static float unscaledDeltaTime => Step;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance() { time += deltaTime; unscaledTime += Step; frameCount++; }
        internal static void Reset() { time = 0f; unscaledTime = 0f; frameCount = 0; timeScale = 1f; }
    }
}
