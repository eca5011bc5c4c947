// Stand-in for UnityEngine.SphereCollider: a sphere around its center, its radius scaled by the object's largest scale.
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override float? Intersect(Ray ray)
        {
            Vector3 scale = transform.lossyScale, offset = ray.origin - transform.TransformPoint(center);
            float r = radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            float b = Vector3.Dot(offset, ray.direction), c = offset.sqrMagnitude - r * r, d = b * b - c;
            if (d < 0f || c < 0f) return null;
            float enter = -b - MathF.Sqrt(d);
            return enter >= 0f ? enter : (float?)null;
        }
    }
}
