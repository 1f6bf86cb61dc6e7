/*
 * Two-button dialog: OK only runs its callback, while Close runs the cancel callback and then
 * closes the dialog.
 */
using System;
using UnityEngine;

public class iOSCommentDialog : MonoBehaviour
{
    private void Start()
    {
    }

    private void OnOK()
    {
        if (onOK != null)
        {
            onOK();
        }
    }
    private void OnClose()
    {
        if (onCancle != null)
        {
            onCancle();
        }
        SVUIManager.Instance.CloseDialog(gameObject);
    }

    public Action onOK;

    public Action onCancle;
}
