// A pinch: two fingers moving apart or together.
public class SVPinchEvent : SVGestureEvent
{
    // The distance between the fingers now, and its change since the last pinch event.
    public float CurrentDistance;
    public float DistanceDelta;
}
