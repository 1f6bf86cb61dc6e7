// The tutorial speech dialog of the crafting screen; ControlObj is the part that is placed beside the crafting cells.
using CYRINO.Dravalin.ZLocalization;
using UnityEngine;

public class FTUENotifDialogCraft : MonoBehaviour
{
    public GameObject ControlObj;
    public Vector3 mCraftOffest;
    public UILabel MessageLabel;

    public string Character { get; private set; }

    public static FTUENotifDialogCraft ShowDialog(string locCategory, string locKey, string characterName)
    {
        FTUENotifDialogCraft dialog = SVUIManager.Instance == null ? null : SVUIManager.Instance.OpenCustomDialog<FTUENotifDialogCraft>();
        if (dialog != null)
        {
            dialog.Character = characterName;
            if (dialog.MessageLabel != null)
            {
                dialog.MessageLabel.text = ZLoc.T(locCategory, locKey);
            }
            if (dialog.ControlObj == null)
            {
                dialog.ControlObj = dialog.gameObject;
            }
        }
        return dialog;
    }
}
