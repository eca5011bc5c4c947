// Stand-in for UnityEngine.Physics: a ray query against the 3D colliders of the loaded scenes (boxes and spheres).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        // Every enabled collider on an active object that the ray enters ahead of its origin, in creation order.
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
                if (collider.enabled && collider.Intersect(ray) is float distance)
                    hits.Add(new RaycastHit { collider = collider, distance = distance, point = ray.origin + ray.direction * distance });
            return hits.ToArray();
        }
    }
}
