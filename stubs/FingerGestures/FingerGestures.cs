// Stand-in for the FingerGestures library's recognizers: drag, pinch, swipe and finger down/up from Input touches.
using System;
using System.Collections.Generic;
using UnityEngine;

// Add it to a GameObject; each frame it reads Input's touches and raises the events below.
public class FingerGestures : MonoBehaviour
{
    public enum SwipeDirection
    {
        Right = 1 << 0,
        Left = 1 << 1,
        Up = 1 << 2,
        Down = 1 << 3,
        UpperLeftDiagonal = 1 << 4,
        UpperRightDiagonal = 1 << 5,
        LowerRightDiagonal = 1 << 6,
        LowerLeftDiagonal = 1 << 7
    }

    public event Action<FingerDownEvent> OnFingerDown;
    public event Action<FingerUpEvent> OnFingerUp;
    public event Action<DragGesture> OnDrag;
    public event Action<PinchGesture> OnPinch;
    public event Action<SwipeGesture> OnSwipe;

    const float MoveTolerance = 5f;       // pixels a finger (or finger gap) moves before a drag (pinch) starts
    const float SwipeMinDistance = 50f;   // pixels
    const float SwipeMaxDuration = 1f;    // seconds

    class Finger
    {
        public int id;
        public Vector2 start, pos, prev;
        public float startTime;
        public bool alone = true; // no other finger was down during this stroke
    }

    readonly List<Finger> fingers = new List<Finger>();
    DragGesture drag;
    int dragFinger;
    PinchGesture pinch;
    float pinchStartGap = -1f, pinchGap;

    void Update()
    {
        var held = new Dictionary<int, Vector2>();
        var lifted = new Dictionary<int, Vector2>();
        // Only Input's touches are read, so mouse clicks never become fingers in this stub, unlike
        // FingerGestures, which can feed the mouse in as a finger.
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) lifted[t.fingerId] = t.position;
            else held[t.fingerId] = t.position;
        }

        // Finger down / move
        foreach (KeyValuePair<int, Vector2> h in held)
        {
            Finger f = fingers.Find(x => x.id == h.Key);
            if (f == null)
            {
                f = new Finger { id = h.Key, start = h.Value, pos = h.Value, prev = h.Value, startTime = Time.time };
                fingers.Add(f);
                // The event carries no finger or position in this stub, unlike FingerGestures,
                // whose finger events name the finger and its screen position.
                Raise(OnFingerDown, new FingerDownEvent());
            }
            f.prev = f.pos;
            f.pos = h.Value;
        }
        // Fingers that lifted (reported Ended, or simply gone)
        List<Finger> up = fingers.FindAll(x => !held.ContainsKey(x.id));
        foreach (Finger f in up)
        {
            Vector2 p;
            if (lifted.TryGetValue(f.id, out p)) { f.prev = f.pos; f.pos = p; }
            fingers.Remove(f);
        }
        if (fingers.Count > 1) // a finger left alone later measures its drag from here
            foreach (Finger f in fingers) { f.alone = false; f.start = f.pos; }

        UpdateDrag(up);
        UpdatePinch();

        foreach (Finger f in up)
        {
            Vector2 move = new Vector2(f.pos.x - f.start.x, f.pos.y - f.start.y);
            if (f.alone && Length(move) >= SwipeMinDistance && Time.time - f.startTime <= SwipeMaxDuration)
                Raise(OnSwipe, new SwipeGesture { StartPosition = f.start, Position = f.pos, Direction = DirectionOf(move) });
            Raise(OnFingerUp, new FingerUpEvent());
        }
    }

    // Exactly one finger down drives a drag; it starts once the finger leaves MoveTolerance.
    void UpdateDrag(List<Finger> up)
    {
        Finger f = fingers.Count == 1 ? fingers[0] : null;
        if (drag != null)
        {
            Finger last = f;
            if (f == null || f.id != dragFinger)
            {
                last = up.Find(x => x.id == dragFinger);
                if (last != null && Moved(last)) { drag.Position = last.pos; drag.DeltaMove = Delta(last); }
                drag.Phase = ContinuousGesturePhase.Ended;
                DragGesture g = drag;
                drag = null;
                Raise(OnDrag, g);
            }
            else if (Moved(f))
            {
                drag.Position = f.pos;
                drag.DeltaMove = Delta(f);
                drag.Phase = ContinuousGesturePhase.Updated;
                Raise(OnDrag, drag);
            }
            if (drag != null) return;
        }
        if (f != null && Length(new Vector2(f.pos.x - f.start.x, f.pos.y - f.start.y)) > MoveTolerance)
        {
            dragFinger = f.id;
            drag = new DragGesture
            {
                StartPosition = f.start,
                Position = f.pos,
                DeltaMove = new Vector2(f.pos.x - f.start.x, f.pos.y - f.start.y),
                Phase = ContinuousGesturePhase.Started
            };
            Raise(OnDrag, drag);
        }
    }

    // Exactly two fingers down drive a pinch; it starts once their gap changes by MoveTolerance.
    void UpdatePinch()
    {
        if (fingers.Count != 2)
        {
            pinchStartGap = -1f;
            if (pinch != null)
            {
                pinch.Delta = 0f;
                pinch.Phase = ContinuousGesturePhase.Ended;
                PinchGesture g = pinch;
                pinch = null;
                Raise(OnPinch, g);
            }
            return;
        }
        Vector2 a = fingers[0].pos, b = fingers[1].pos;
        float gap = Length(new Vector2(a.x - b.x, a.y - b.y));
        Vector2 mid = new Vector2((a.x + b.x) / 2f, (a.y + b.y) / 2f);
        if (pinch == null)
        {
            if (pinchStartGap < 0f) { pinchStartGap = gap; return; }
            if (Math.Abs(gap - pinchStartGap) <= MoveTolerance) return;
            pinch = new PinchGesture { StartPosition = mid, Position = mid, Delta = gap - pinchStartGap, Phase = ContinuousGesturePhase.Started };
        }
        else
        {
            if (gap == pinchGap) return;
            pinch.Delta = gap - pinchGap;
            pinch.Position = mid;
            pinch.Phase = ContinuousGesturePhase.Updated;
        }
        pinchGap = gap;
        Raise(OnPinch, pinch);
    }

    static bool Moved(Finger f) { return f.pos.x != f.prev.x || f.pos.y != f.prev.y; }
    static Vector2 Delta(Finger f) { return new Vector2(f.pos.x - f.prev.x, f.pos.y - f.prev.y); }
    static float Length(Vector2 v) { return (float)Math.Sqrt(v.x * v.x + v.y * v.y); }

    // Eight 45-degree sectors, screen y up.
    static SwipeDirection DirectionOf(Vector2 move)
    {
        double deg = Math.Atan2(move.y, move.x) * 180.0 / Math.PI;
        int sector = (int)Math.Round(deg / 45.0);
        switch (sector)
        {
            case 0: return SwipeDirection.Right;
            case 1: return SwipeDirection.UpperRightDiagonal;
            case 2: return SwipeDirection.Up;
            case 3: return SwipeDirection.UpperLeftDiagonal;
            case -1: return SwipeDirection.LowerRightDiagonal;
            case -2: return SwipeDirection.Down;
            case -3: return SwipeDirection.LowerLeftDiagonal;
            default: return SwipeDirection.Left;
        }
    }

    static void Raise<T>(Action<T> handler, T arg)
    {
        if (handler != null) handler(arg);
    }
}
