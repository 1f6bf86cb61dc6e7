// The recognizer's drag: where it started and where the finger is.
using UnityEngine;

public class DragGesture
{
    public Vector2 StartPosition;
    public Vector2 Position;
}
