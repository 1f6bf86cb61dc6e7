// The settings dialog; its player-support page can be opened from anywhere.
using UnityEngine;

public class GameSettingsDialog : MonoBehaviour
{
    public GameSettingsTab supportTab;

    public static GameSettingsDialog Current { get; private set; }

    private void Awake()
    {
        Current = this;
    }

    private void OnDestroy()
    {
        if (Current == this)
        {
            Current = null;
        }
    }

    // Opens the settings dialog (by name) on its player-support tab.
    public static void ShowPlayerSupportPage()
    {
        if (Current == null && SVUIManager.Instance != null)
        {
            GameObject dialog = SVUIManager.Instance.OpenDialogByName("GameSettingsDialog");
            Current = dialog == null ? null : dialog.GetComponentInChildren<GameSettingsDialog>();
        }
        if (Current != null && Current.supportTab != null)
        {
            Current.supportTab.Select();
        }
    }
}
