// Stand-in for the Unity engine's Input and KeyCode (UnityEngine), written for this project's scripts.
// The host sets keys, mouse buttons and the pointer; Down/Up are true for the one frame after a change.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Escape = 27, L = 108, R = 114, S = 115, UpArrow = 273, Mouse0 = 323
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> want = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(),
            pendDown = new HashSet<KeyCode>(), pendUp = new HashSet<KeyCode>(),
            down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        internal static void Set(KeyCode key, bool isDown)
        {
            if (isDown && want.Add(key)) pendDown.Add(key);
            if (!isDown && want.Remove(key)) pendUp.Add(key);
        }

        // Called at the start of each frame: changes made since the last frame become this frame's edges.
        internal static void NextFrame()
        {
            Copy(pendDown, down);
            Copy(pendUp, up);
            Copy(want, held);
            pendDown.Clear();
            pendUp.Clear();
        }

        static void Copy(HashSet<KeyCode> from, HashSet<KeyCode> to)
        {
            to.Clear();
            to.UnionWith(from);
        }

        internal static void Clear()
        {
            foreach (var s in new[] { want, held, pendDown, pendUp, down, up })
                s.Clear();
            mousePosition = default;
        }
    }
}
