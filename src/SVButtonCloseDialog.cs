// A button that closes the dialog it sits in, telling its listeners first.
using System;
using UnityEngine;

public class SVButtonCloseDialog : SVButtonAction
{
    public event Action OnCloseButtonPressed;

    protected override void PerformAction()
    {
        base.PerformAction();
        RaiseCloseButtonPressed();
    }

    public void RaiseCloseButtonPressed()
    {
        if (OnCloseButtonPressed != null)
        {
            OnCloseButtonPressed();
        }
        SVDialog parent = GetComponentInParent<SVDialog>();
        if (parent != null)
        {
            SVUIManager.Instance.CloseDialog(parent.gameObject, false, true);
        }
    }
}
