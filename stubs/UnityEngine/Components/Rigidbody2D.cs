// Stand-in for UnityEngine.Rigidbody2D: a 2D body's values; forces change its velocity (no simulation moves it).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; }
        public Vector2 velocity { get; set; }

        // A force acts for one physics step on a body of mass 1; only a dynamic body moves.
        public void AddForce(Vector2 force)
        {
            if (bodyType == RigidbodyType2D.Dynamic) velocity += force * Time.fixedDeltaTime;
        }
    }
}
