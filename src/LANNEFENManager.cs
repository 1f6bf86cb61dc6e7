using UnityEngine;

// Opens the cloud-sync dialogs through the UI manager.
public class LANNEFENManager
{
    public static readonly LANNEFENManager Instance = new LANNEFENManager();

    public GameObject OpenDialog(SVDialog dialogPrefab)
    {
        return SVUIManager.Instance.OpenDialog(dialogPrefab);
    }
}
