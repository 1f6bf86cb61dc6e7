// A finger resting on the screen; ElapsedTime in milliseconds since it went down.
public class SVFingerHoverEvent : SVGestureEvent
{
    public long ElapsedTime;
}
