// A button that calls its delegate (and its Clicked listeners) when it acts.
using UnityEngine;

public class SVButtonCallDelegate : SVButtonAction
{
    public delegate void OnActivate(SVButtonCallDelegate dispatchingComponent);

    public OnActivate OnActivateMethod;
    public event OnActivate Clicked;

    protected override void PerformAction()
    {
        base.PerformAction();
        if (Clicked != null)
        {
            Clicked(this);
        }
        if (OnActivateMethod != null)
        {
            OnActivateMethod(this);
        }
    }
}
