// A finger lifted from the screen.
public class SVFingerUpEvent : SVGestureEvent
{
}
