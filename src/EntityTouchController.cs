// Hands touches on world objects to the touch behaviours of the object touched.
public class EntityTouchController : IGestureListener
{
    private static EntityTouchController _instance;

    public static EntityTouchController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EntityTouchController();
            }
            return _instance;
        }
    }

    public bool HandleGesture(SVGestureEvent gesture)
    {
        return gesture != null && HandleGestureOnObject(gesture, gesture.Selection);
    }

    public bool HandleGestureOnObject(SVGestureEvent gesture, UnityEngine.GameObject target)
    {
        return SVTouchBehavior.DispatchToObject(gesture, target);
    }
}
