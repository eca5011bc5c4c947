// Stand-in for UnityEngine.RaycastHit: what a physics ray query hit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;

        public Transform transform => collider ? collider.transform : null;
    }
}
