// Stand-in for UnityEngine.Collider2D: a 2D collider's offset (there is no physics world).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }
}
