// Stand-in for UnityEngine.Texture: a named image (no pixels).
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
