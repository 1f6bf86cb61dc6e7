// Something that takes gestures while its game state is current; true when it used the gesture.
public interface IGestureListener
{
    bool HandleGesture(SVGestureEvent gesture);
}
