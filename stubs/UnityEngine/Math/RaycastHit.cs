// Stand-in for UnityEngine.RaycastHit: what a physics ray query hit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        // As in Unity, the transform of the rigidbody the collider belongs to, else the collider's own.
        public Transform transform
        {
            get
            {
                Rigidbody body = collider ? collider.GetComponentInParent<Rigidbody>() : null;
                return body ? body.transform : collider ? collider.transform : null;
            }
        }
    }
}
