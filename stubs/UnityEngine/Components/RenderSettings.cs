// Stand-in for UnityEngine.RenderSettings: the scene's ambient light, kept until the host resets.
using UnityStandIn;

namespace UnityEngine
{
    public static class RenderSettings
    {
        static RenderSettings() => Host.Resetting += () => ambientLight = default;

        public static Color ambientLight { get; set; }
    }
}
