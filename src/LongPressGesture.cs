// The recognizer's long press: where the finger is held.
using UnityEngine;

public class LongPressGesture
{
    public Vector2 Position;
}
