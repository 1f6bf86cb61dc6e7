// A long press: the finger held down without moving.
public class SVHoldEvent : SVGestureEvent
{
}
