// A drag: the finger moving while down; DeltaMove is the move since the last drag event.
using UnityEngine;

public class SVDragEvent : SVGestureEvent
{
    public Vector2 StartPosition;
    public Vector2 DeltaMove;
}
