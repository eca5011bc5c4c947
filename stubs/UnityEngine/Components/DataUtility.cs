// Stand-in for UnityEngine.Sprites.DataUtility: sprite UVs. A stand-in sprite fills its whole texture and has no border.
namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        public static Vector4 GetInnerUV(Sprite sprite) => new Vector4(0f, 0f, 1f, 1f);
    }
}
