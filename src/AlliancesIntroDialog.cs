using UnityEngine;

// The first-time introduction to alliances; its continue button goes on to the alliance dialog.
public class AlliancesIntroDialog : MonoBehaviour
{
    void OnContinue()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
        SVUIManager.Instance.OpenCustomDialog<AllianceV2ManagerDialog>();
    }
}
