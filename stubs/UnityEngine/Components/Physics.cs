// Stand-in for UnityEngine.Physics: there is no physics world, so a ray hits nothing.
namespace UnityEngine
{
    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray) => new RaycastHit[0];
    }
}
