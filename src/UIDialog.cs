// A handle on an opened dialog's object (what OpenDialogByName gives, seen as a dialog).
using UnityEngine;

public class UIDialog
{
    public GameObject gameObject { get; private set; }

    public static implicit operator UIDialog(GameObject go)
    {
        return go == null ? null : new UIDialog { gameObject = go };
    }
}
