// Stand-in for UnityEngine.Sprite: a named image (no pixels).
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
