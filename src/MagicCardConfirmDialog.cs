using System;
using UnityEngine;

// Asks whether to pay cash to turn the next magic card.
public class MagicCardConfirmDialog : MonoBehaviour
{
    public UILabel descLabel;
    public UILabel costLabel;

    private Action onConfirm;

    public void Setup(string desc, string cost, Action confirm)
    {
        onConfirm = confirm;
        if (descLabel != null)
        {
            descLabel.text = desc;
        }
        if (costLabel != null)
        {
            costLabel.text = cost;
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
    }
}
