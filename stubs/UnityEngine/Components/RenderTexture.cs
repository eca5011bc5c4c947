// Stand-in for UnityEngine.RenderTexture.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
    }
}
