// Stand-in for UnityEngine.Shader: global shader values, kept until the host resets.
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();

        static Shader() => Host.Resetting += globalFloats.Clear;

        public static void SetGlobalFloat(string name, float value) => globalFloats[name] = value;
        public static float GetGlobalFloat(string name) => globalFloats.TryGetValue(name, out float v) ? v : 0f;
    }
}
