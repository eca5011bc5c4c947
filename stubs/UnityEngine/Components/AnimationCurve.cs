// Stand-in for UnityEngine.AnimationCurve: keys in time order, evaluated linearly between them.
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys { get; set; }

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time) => Sample(keys.Select(k => k.time).ToArray(), keys.Select(k => k.value).ToArray(), time, Mathf.Lerp);

        // Blends the values of the keys on each side of t; held at the first and last key outside them.
        internal static T Sample<T>(float[] times, T[] values, float t, Func<T, T, float, T> lerp)
        {
            int i = 0;
            while (i < times.Length && times[i] < t) i++;
            if (i == 0) return values.Length > 0 ? values[0] : default;
            if (i == times.Length) return values[i - 1];
            return lerp(values[i - 1], values[i], (t - times[i - 1]) / (times[i] - times[i - 1]));
        }
    }
}
