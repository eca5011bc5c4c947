// Stand-in for UnityEngine.Input: keys and the mouse as the host sets them (Host.Press, Host.Release, Host.MousePosition).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static Vector3 mousePosition => UnityStandIn.Host.MousePosition;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        internal static void Press(KeyCode key)
        {
            if (held.Add(key)) pressed.Add(key);
        }

        internal static void Release(KeyCode key)
        {
            if (held.Remove(key)) released.Add(key);
        }

        // What was pressed or released since the last frame is "down" or "up" for this frame only.
        internal static void BeginFrame()
        {
            (down, pressed) = (pressed, down);
            (up, released) = (released, up);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            pressed.Clear();
            released.Clear();
            EndFrame();
        }
    }
}
