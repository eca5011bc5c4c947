// Stand-in for UnityEngine.Collision2D: what a 2D contact message reports (a host or test fills it in).
namespace UnityEngine
{
    public class Collision2D
    {
        public Collider2D collider;

        public Transform transform => collider ? collider.transform : null;
    }
}
