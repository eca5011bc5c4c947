// Stand-in for UnityEngine.BoxCollider: a box of the given size around its center, in the object's space.
using System;

namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        // The ray taken into the object's space (the distance along it is unchanged), crossed with the box's slabs.
        internal override float? Intersect(Ray ray)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float[] origin = { o.x, o.y, o.z }, direction = { d.x, d.y, d.z }, middle = { center.x, center.y, center.z }, half = { size.x / 2f, size.y / 2f, size.z / 2f };
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float min = middle[axis] - half[axis], max = middle[axis] + half[axis];
                if (direction[axis] == 0f)
                {
                    if (origin[axis] < min || origin[axis] > max) return null;
                    continue;
                }
                float a = (min - origin[axis]) / direction[axis], b = (max - origin[axis]) / direction[axis];
                enter = Math.Max(enter, Math.Min(a, b));
                exit = Math.Min(exit, Math.Max(a, b));
            }
            return enter <= exit && enter >= 0f ? enter : (float?)null;
        }
    }
}
