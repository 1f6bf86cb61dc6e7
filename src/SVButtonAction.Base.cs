// SVButtonAction: a button that acts on an NGUI click or press and tells the engine hub which button acted.
using UnityEngine;

public class SVButtonAction : MonoBehaviour
{
    public SVButtonTrigger trigger = SVButtonTrigger.OnClick;

    protected virtual void PerformAction()
    {
        SVEngineNotifications.RaiseButtonAction(this);
    }

    void OnClick()
    {
        if (enabled && trigger == SVButtonTrigger.OnClick)
        {
            PerformAction();
        }
    }

    void OnPress(bool pressed)
    {
        if (enabled && ((pressed && trigger == SVButtonTrigger.OnPress) || (!pressed && trigger == SVButtonTrigger.OnRelease)))
        {
            PerformAction();
        }
    }
}
