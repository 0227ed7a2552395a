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

    public enum KeyCode { Escape = 27, D = 100, O = 111, R = 114 }

    public sealed class Input
    {
        static Touch[] touches = new Touch[0];
        static readonly List<Vector2> held = new List<Vector2>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return multiTouchEnabled ? touches.Length : System.Math.Min(1, touches.Length); } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
            return touches[index];
        }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        // Hook: touches held this frame (finger i = position i); phases against the previous frame; empty call ends all.
        public static void SetTouches(params Vector2[] screenPositions)
        {
            var p = screenPositions ?? new Vector2[0];
            var list = new List<Touch>();
            for (int i = 0; i < System.Math.Max(p.Length, held.Count); i++)
            {
                // Fingers are matched to positions by slot, so only the trailing ones can end.
                // Dropping an earlier position shifts the later fingers down a slot and reports
                // them as Moved, whereas in Unity a finger keeps its fingerId while others lift.
                if (i >= p.Length) { list.Add(new Touch { fingerId = i, position = held[i], phase = TouchPhase.Ended }); continue; }
                bool had = i < held.Count;
                var d = had ? new Vector2(p[i].x - held[i].x, p[i].y - held[i].y) : new Vector2(0f, 0f);
                var ph = !had ? TouchPhase.Began : d.x != 0f || d.y != 0f ? TouchPhase.Moved : TouchPhase.Stationary;
                list.Add(new Touch { fingerId = i, position = p[i], deltaPosition = d, phase = ph });
            }
            held.Clear();
            held.AddRange(p);
            touches = list.ToArray();
        }

        // Hook: GetKeyDown answers true during the next Step only.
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
            keys.Clear(); held.Clear(); touches = new Touch[0]; multiTouchEnabled = true;
        }
    }
}
