// The settings dialog: the music switch, the language picker, the account page and the player-support page (which can be
// opened from anywhere).
using CYRINO.Dravalin.ZLocalization;
using CYRINO.Dravalin.ZLocalization.Command;
using UnityEngine;

public class GameSettingsDialog : MonoBehaviour
{
    public GameSettingsTab supportTab;
    public GameSettingsTab accountTab;
    public UICheckbox musicCheckbox;
    public UILabel languageLabel;
    public LanguagePicker languagePickerPrefab;

    public static GameSettingsDialog Current { get; private set; }

    private void Awake()
    {
        Current = this;
        languagePickerPrefab.gameObject.SetActive(false);   // the picker's template lies hidden in the dialog
    }

    private void Start()
    {
        musicCheckbox.isChecked = !MusicManager.MusicMuted;
        musicCheckbox.onStateChange += OnMusicSwitch;
        languageLabel.text = ZLocManager._languageLocaleTranslation[ZLocManager.Instance.Locale];
        accountTab.Selected += OnAccountTab;
    }

    private void OnDestroy()
    {
        if (Current == this)
        {
            Current = null;
        }
    }

    // The music switch: on plays the music, off mutes it, now and on the next starts.
    private void OnMusicSwitch(bool on)
    {
        MusicManager.MusicMuted = !on;
    }

    // The language button: the picker lists the languages whose texts ship.
    private void OnLanguage()
    {
        LanguagePicker picker = NGUITools.AddChild(gameObject, languagePickerPrefab.gameObject).GetComponent<LanguagePicker>();
        picker.gameObject.SetActive(true);
        picker.onPick = OnLanguagePicked;
    }

    // The picked language becomes the game's language and its texts the localisation, and is kept for the next start.
    private void OnLanguagePicked(string languageName, string languageCode)
    {
        PlayerPrefs.SetString(ZLocManager.PickedLocaleKey, languageCode);
        LanguageMgr.Instance.CurLanguageType = ZLocManager.LanguageOf(languageCode);
        new ConfigureLocalization().Execute(languageCode, Resources.Load<TextAsset>("Localization/" + languageCode).text, null);
        languageLabel.text = languageName;
    }

    // The account page signs in with the game's own network (the device has no Facebook).
    private void OnAccountTab(GameSettingsTab tab)
    {
        if (tab.target != null)
        {
            tab.target.GetComponent<GameSettingsAccountPage>().Network = GameSettingsAccountPage.NetworkType.WithFriendsNetwork;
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
