// A button that opens its dialog prefab when it acts.
using UnityEngine;

public class SVButtonOpenDialog : SVButtonAction
{
    public SVDialog dialogPrefab;

    protected override void PerformAction()
    {
        base.PerformAction();
        OpenDialog();
    }

    protected virtual void OpenDialog()
    {
        if (dialogPrefab != null)
        {
            SVUIManager.Instance.OpenDialog(dialogPrefab);
        }
    }
}
