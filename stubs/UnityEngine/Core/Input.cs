// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (engine): answers what the host fed it for this frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public sealed class Input
    {
        static Touch[] touches = new Touch[0];
        static readonly List<Vector2> held = new List<Vector2>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Vector2 lastMouse;

        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return multiTouchEnabled ? touches.Length : System.Math.Min(1, touches.Length); } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
            return touches[index];
        }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        // The mouse is the first touch.
        public static Vector3 mousePosition { get { var p = touches.Length > 0 ? touches[0].position : lastMouse; return new Vector3(p.x, p.y, 0f); } }
        public static bool GetMouseButton(int button) { return button == 0 && touches.Length > 0 && touches[0].phase != TouchPhase.Ended; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Ended; }

        // Hook: touches held this frame (finger i = position i); phases against the previous frame; empty call ends all.
        public static void SetTouches(params Vector2[] screenPositions)
        {
            var p = screenPositions ?? new Vector2[0];
            var list = new List<Touch>();
            for (int i = 0; i < System.Math.Max(p.Length, held.Count); i++)
            {
                if (i >= p.Length) { list.Add(new Touch { fingerId = i, position = held[i], phase = TouchPhase.Ended }); continue; }
                bool had = i < held.Count;
                var d = had ? new Vector2(p[i].x - held[i].x, p[i].y - held[i].y) : new Vector2(0f, 0f);
                var ph = !had ? TouchPhase.Began : d.x != 0f || d.y != 0f ? TouchPhase.Moved : TouchPhase.Stationary;
                list.Add(new Touch { fingerId = i, position = p[i], deltaPosition = d, phase = ph });
            }
            held.Clear();
            held.AddRange(p);
            touches = list.ToArray();
            if (touches.Length > 0) lastMouse = touches[0].position;
        }

        // Hook: GetKeyDown/GetKey answer true during the next Step only.
        public static void PressKey(KeyCode key) { keys.Add(key); }

        internal static void EndFrame()
        {
            keys.Clear();
            var list = new List<Touch>();
            for (int i = 0; i < held.Count; i++) list.Add(new Touch { fingerId = i, position = held[i], phase = TouchPhase.Stationary });
            touches = list.ToArray();
        }

        internal static void Clear()
        {
            keys.Clear(); held.Clear(); touches = new Touch[0]; multiTouchEnabled = true; lastMouse = default(Vector2);
        }
    }
}
