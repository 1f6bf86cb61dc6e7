// A world object's reaction to touches; OnTouch answers true when it used the gesture.
using UnityEngine;

public class SVTouchBehavior : MonoBehaviour
{
    public virtual bool OnTouch(SVGestureEvent gesture)
    {
        return false;
    }

    // Offers the gesture to the object's touch delegate, else to its touch behaviours, until one uses it.
    public static bool DispatchToObject(SVGestureEvent gesture, GameObject target)
    {
        if (target == null)
        {
            return false;
        }
        SVTouchDelegate touchDelegate = target.GetComponent<SVTouchDelegate>();
        if (touchDelegate != null)
        {
            return touchDelegate.HandleGesture(gesture);
        }
        foreach (SVTouchBehavior behavior in target.GetComponents<SVTouchBehavior>())
        {
            if (behavior.enabled && behavior.OnTouch(gesture))
            {
                return true;
            }
        }
        return false;
    }
}
