// A tap: a short touch without moving.
public class SVTapEvent : SVGestureEvent
{
}
