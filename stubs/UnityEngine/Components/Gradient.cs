// Stand-in for UnityEngine.Gradient: colour and alpha keys blended linearly (white by default).
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        /// <summary>
        /// Always blends; Unity's Gradient can also step between keys under GradientMode.Fixed.
        /// </summary>
        public Color Evaluate(float time)
        {
            Color c = AnimationCurve.Sample(colorKeys.Select(k => k.time).ToArray(), colorKeys.Select(k => k.color).ToArray(), time, Color.Lerp);
            c.a = AnimationCurve.Sample(alphaKeys.Select(k => k.time).ToArray(), alphaKeys.Select(k => k.alpha).ToArray(), time, Mathf.Lerp);
            return c;
        }
    }
}
