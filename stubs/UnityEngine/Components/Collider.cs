// Stand-in for UnityEngine.Collider: a 3D collider's enabled flag (there is no physics world).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
}
