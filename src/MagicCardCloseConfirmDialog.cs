using System;
using UnityEngine;

// Asks whether to leave a magic card round (giving up the cards left) or to turn them all.
public class MagicCardCloseConfirmDialog : MonoBehaviour
{
    public UILabel descLabel;
    public UILabel confirmLabel;

    private Action onConfirm;
    private Action onCancel;

    public void Setup(string desc, string confirmText, Action confirm, Action cancel)
    {
        onConfirm = confirm;
        onCancel = cancel;
        if (descLabel != null)
        {
            descLabel.text = desc;
        }
        if (confirmLabel != null)
        {
            confirmLabel.text = confirmText;
        }
    }

    void OnConfirm()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
        if (onConfirm != null)
        {
            onConfirm();
        }
    }

    void OnCancel()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
        if (onCancel != null)
        {
            onCancel();
        }
    }
}
