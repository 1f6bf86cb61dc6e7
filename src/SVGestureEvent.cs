// A touch gesture handed to the game: its phase, the screen position and the object under it.
using UnityEngine;

public class SVGestureEvent
{
    public GesturePhase Phase = GesturePhase.GE_NONE;
    public Vector2 Position;
    // The object under the finger (null: nothing hit).
    public GameObject Selection;
    // The recognizer's gesture this event comes from.
    public object eventSource;
}
