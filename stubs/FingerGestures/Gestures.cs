// Stand-in for the FingerGestures library's gesture and finger-event types.
using UnityEngine;

public enum ContinuousGesturePhase
{
    Started,
    Updated,
    Ended,
    Finished = Ended // older name for the end of a continuous gesture
}

public abstract class Gesture
{
    public Vector2 Position { get; set; }
    public Vector2 StartPosition { get; set; }
}

public abstract class ContinuousGesture : Gesture
{
    public ContinuousGesturePhase Phase { get; internal set; }
}

// One finger moving: DeltaMove is the movement since the previous report, in screen pixels.
public class DragGesture : ContinuousGesture
{
    public Vector2 DeltaMove { get; set; }
}

// Two fingers: Delta is the change of their distance since the previous report, in screen pixels.
public class PinchGesture : ContinuousGesture
{
    public float Delta { get; set; }
}

// A quick one-finger stroke, reported when the finger lifts.
public class SwipeGesture : Gesture
{
    public FingerGestures.SwipeDirection Direction { get; set; }
}

// A finger touching down / lifting (callers only need the moment).
public class FingerDownEvent { }

public class FingerUpEvent { }
