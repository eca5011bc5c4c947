// Stand-in for UnityEngine.Collider: a 3D collider's enabled flag and the shape a ray is tested against.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // The distance along the ray at which it enters the collider, or null when it misses or starts inside.
        internal abstract float? Intersect(Ray ray);
    }
}
