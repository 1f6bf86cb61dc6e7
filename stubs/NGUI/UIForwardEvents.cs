// Stand-in for NGUI: UIForwardEvents, passes the chosen NGUI event messages of its object on to a target object.
using UnityEngine;

public class UIForwardEvents : MonoBehaviour
{
    public GameObject target;
    public bool onClick;
    public bool onPress;
    public bool onDrag;
    public bool onScroll;

    void OnClick() { if (onClick && target != null) target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
    void OnPress(bool pressed) { if (onPress && target != null) target.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver); }
    void OnDrag(Vector2 delta) { if (onDrag && target != null) target.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver); }
    void OnScroll(float delta) { if (onScroll && target != null) target.SendMessage("OnScroll", delta, SendMessageOptions.DontRequireReceiver); }
}
