// On a dialog's scrim: a tap (NGUI OnClick) outside the dialog runs the callback and dismisses the dialog.
using System;
using UnityEngine;

public class SVDismissDialogOnTap : MonoBehaviour
{
    public GameObject Dialog;
    public SVDialog SVDialog;
    public Action OnClickCallback;

    void OnClick()
    {
        if (!enabled)
        {
            return;
        }
        if (OnClickCallback != null)
        {
            OnClickCallback();
        }
        SVDialog dialog = SVDialog != null ? SVDialog : (Dialog != null ? Dialog.GetComponent<SVDialog>() : null);
        if (dialog != null)
        {
            dialog.DismissFromTap();
        }
        else if (Dialog != null)
        {
            SVUIManager.Instance.CloseDialog(Dialog, false, true);
        }
    }
}
