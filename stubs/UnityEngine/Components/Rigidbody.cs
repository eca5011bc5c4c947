// Stand-in for UnityEngine.Rigidbody: the values a 3D body is given (no simulation).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
    }
}
