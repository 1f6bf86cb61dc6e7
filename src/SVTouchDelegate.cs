// On a touchable object: hands its gestures to its touch behaviours; in a friend's farm only when visits may touch it.
using System.Collections.Generic;
using UnityEngine;

public class SVTouchDelegate : MonoBehaviour
{
    public List<SVTouchBehavior> TouchBehaviors = new List<SVTouchBehavior>();
    public TouchDelegateType Type = TouchDelegateType.On_Init;
    public bool visitEnabled;

    void Start()
    {
        if (Type == TouchDelegateType.On_Init)
        {
            foreach (SVTouchBehavior behavior in GetComponents<SVTouchBehavior>())
            {
                if (!TouchBehaviors.Contains(behavior))
                {
                    TouchBehaviors.Add(behavior);
                }
            }
        }
    }

    public bool HandleGesture(SVGestureEvent gesture)
    {
        if (SVGameManager.VisitMode && !visitEnabled)
        {
            return false;
        }
        foreach (SVTouchBehavior behavior in TouchBehaviors.ToArray())
        {
            if (behavior != null && behavior.enabled && behavior.OnTouch(gesture))
            {
                return true;
            }
        }
        return false;
    }
}
