// Tells every registered handler about each tap on the game board.
using System;

public class PlayStateTapGestureHandler : IGestureListener
{
    private static PlayStateTapGestureHandler _instance;

    public Action<SVGestureEvent> hanlers;

    public static PlayStateTapGestureHandler Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayStateTapGestureHandler();
            }
            return _instance;
        }
    }

    // Taps are told to the handlers and left for the other listeners.
    public bool HandleGesture(SVGestureEvent gesture)
    {
        if (gesture is SVTapEvent && hanlers != null)
        {
            hanlers(gesture);
        }
        return false;
    }
}
