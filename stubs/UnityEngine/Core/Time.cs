// Stand-in for UnityEngine.Time: advanced by the frame loop by Host.FrameSeconds per frame, deltaTime scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float time;
        public static float unscaledTime;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;
    }
}
