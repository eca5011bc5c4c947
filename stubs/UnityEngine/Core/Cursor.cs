// Stand-in for UnityEngine.Cursor: keeps whether it is visible and the texture it was given.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        internal static Texture2D texture;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
    }
}
