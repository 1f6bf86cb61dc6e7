// The trading post on the farm: tapping it opens the trading (community) dialog.
using UnityEngine;

public class TapOpenSeafarer : MonoBehaviour
{
    public static TapOpenSeafarer Instance;

    public SVDialog CommunityDialogPrefab;

    private void Awake()
    {
        if (!SVGameManager.VisitMode)
        {
            Instance = this;
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void TapAction()
    {
        if (CommunityDialogPrefab != null && SVUIManager.Instance != null)
        {
            SVUIManager.Instance.OpenDialog(CommunityDialogPrefab);
        }
    }

    private void OnClick()
    {
        TapAction();
    }
}
