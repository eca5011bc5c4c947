// Stand-in for UnityEngine.BoxCollider.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
    }
}
