// The tutorial speech dialog: a character says a localized line; one is shown at a time.
using CYRINO.Dravalin.ZLocalization;
using UnityEngine;

public class FTUENotifDialog : MonoBehaviour
{
    public static FTUENotifDialog Current;

    public UILabel MessageLabel;
    public UILabel NameLabel;

    public string Message { get; private set; }
    public string Character { get; private set; }

    public static FTUENotifDialog ShowDialog(string locCategory, string locKey, string characterName)
    {
        HideDialog();
        FTUENotifDialog dialog = SVUIManager.Instance == null ? null : SVUIManager.Instance.OpenCustomDialog<FTUENotifDialog>();
        if (dialog != null)
        {
            dialog.Setup(locCategory, locKey, characterName);
        }
        return dialog;
    }

    public static void HideDialog()
    {
        if (Current != null)
        {
            FTUENotifDialog current = Current;
            Current = null;
            SVUIManager.Instance.CloseDialog(current.gameObject);
        }
    }

    public void Setup(string locCategory, string locKey, string characterName)
    {
        Current = this;
        Message = ZLoc.T(locCategory, locKey);
        Character = characterName;
        if (MessageLabel != null)
        {
            MessageLabel.text = Message;
        }
        if (NameLabel != null)
        {
            NameLabel.text = characterName;
        }
    }

    private void OnDestroy()
    {
        if (Current == this)
        {
            Current = null;
        }
    }
}
