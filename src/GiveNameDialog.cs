/*
 * Lets the player choose a display name, stores it and sends it to the server. Start loads sex,
 * name and age group from PlayerPrefs and picks a mandatory mode when Setup gave no parent, or an
 * optional mode otherwise. The mandatory mode disperses the HUD, hides the close button, and
 * blocks the scrim tap and the hardware back button; OnDestroy restores the HUD. OnConfirm
 * validates the text with NameManager, saves it, sends the rename request and notifies listeners
 * before closing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Holoville.HOTween;

public class GiveNameDialog : MonoBehaviour, IHardwareBackButtonHandler {

    public UIInput nameInput;
    public GameObject closeBtn;
    public SVTooltip TooltipPrefab;
    public GameObject TooltipContainer;
    public GameObject TooltipContainer_AgeGroup;
    public List<GameSettingsTab> tabList;
    int _curSex = 0;
    string _name = string.Empty;
    int _ageGroup = 0;
    GameObject _parent = null;
    bool inChat = false;
    bool dialogClosing = false;
    public static Action UpdatePlayerName;

    /// <summary>
    /// Setup has to run before this Start for _parent to select the optional mode. With no parent,
    /// a Chinese game prefills a random name, while other languages show a placeholder.
    /// </summary>
    void Start() {
        _curSex = PlayerPrefs.GetInt("LtSex", (int)0);
        _name = GameRegister.getPlayerName();
        _ageGroup = PlayerPrefs.GetInt("LtAgeGroup", 0);
        _ageGroupOld = _ageGroup;

        if (_parent == null) {
            HUDTween.RaiseTween(HUDTweenType.disperse, null);
            if (GameCenter.Instance.GameLanguage == SystemLanguage.Chinese) {
                if (nameInput.label.GetComponent<LanguageLocalization>() != null) {
                    nameInput.label.GetComponent<LanguageLocalization>().enabled = false;
                }
                nameInput.text = NameManager.Instance.getRandomName(_curSex);
            } else {
                nameInput.text = "click on the input";
                var label_lan = nameInput.label.GetComponent<LanguageLocalization>();
                if (label_lan != null) {
                    nameInput.defaultText = LanguageConfManager.Instance.GetLanguageStrByKey(label_lan.Key);
                }
            }
            closeBtn.SetActive(false);
        } else {
            nameInput.text = _name;
            closeBtn.SetActive(true);
        }

        // The stored age group is used as a tab index, so it must be below tabList.Count.
        if (tabList != null && tabList.Count > 0) {
            tabList[_ageGroup].Select();
        }
        var dismisser = gameObject.GetComponent<SVDialog>().dialogScrim.GetComponent<SVDismissDialogOnTap>();
        if (dismisser != null) {
            dismisser.enabled = false;
        }
        SetRandomNameActive();
    }

    void Update() {
    }

    void OnDestroy() {
        // The HUD is reset only when the dialog went through OnDialogClosing in mandatory mode,
        // matching the disperse that Start raises only when there is no parent.
        if (dialogClosing && _parent == null) {
            HUDTween.RaiseReset(HUDTweenType.disperse, null);
        }
        HideTooltip();
    }

    void OnDialogClosing() {
        dialogClosing = true;
    }

    public void Setup(GameObject parent, bool inChat) {
        _parent = parent;
        this.inChat = inChat;
        // _name is filled in Start, so a Setup before Start leaves the input alone and Start
        // writes it later.
        if (_name != string.Empty) {
            nameInput.text = _name;
        }
    }

    void close() {
        SVUIManager.Instance.CloseDialog(gameObject);
    }

    void showTip(GameObject container, string tip) {
        if (TooltipPrefab != null && TooltipContainer != null) {
            _tooltip = SVTooltip.AddTooltip(container, TooltipPrefab.gameObject, tip);
        }
    }

    /// <summary>
    /// Returns the index of the first active age tab, or -1 when none is active or the list is
    /// empty.
    /// </summary>
    int getAgeGroup() {
        if (tabList != null && tabList.Count > 0) {
            for (int i = 0; i < tabList.Count; i++) {
                if (tabList[i].IsActive) {
                    return i;
                }
            }
        }
        return -1;
    }

    public void HideTooltip() {
        if (_tooltip != null) {
            _tooltip.Hide();
            _tooltip = null;
        }
    }

    void saveData() {
        // The name is URL-escaped before storage. The LtHadNamed flag set here is what
        // isNotGiverName reads.
        PlayerPrefs.SetString("LtName", WWW.EscapeURL(_name));
        PlayerPrefs.SetInt("LtAgeGroup", _ageGroup);
        PlayerPrefs.SetInt("LtHadNamed", 1);
        PlayerPrefs.Save();
    }

    void Request_Rename() {
        SocialNet.send(Response_Rename, "logic=Rename&name={0}&ageGroup={1}", _name, _ageGroup);
    }

    /// <summary>
    /// Shows the server's error text when the response has an error key. Otherwise it shows the
    /// localized success text with the returned name, falling back to the local name.
    /// </summary>
    void Response_Rename(HTTP.Request req) {
        if (SocialNet.checkRequestForErrors(req)) {
            return;
        }
        Dictionary<string, object> answer = CYRINO.Dravalin.ZMiniJSON.Json.Deserialize(req.response.Text) as Dictionary<string, object>;
        object error;
        ToasterHelper.ShowInfoToaster(answer.TryGetValue("error", out error) ? error as string : string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("GiveName_Success"), answer.GetOrDefault("name", _name)));
    }

    void OnRandomName() {
        if (nameInput == null) {
            return;
        }
        string name = NameManager.Instance.getRandomName(_curSex);
        nameInput.text = name;
    }

    void OnConfirm() {
        // checkRightful returns null for an acceptable name, otherwise the message shown in the
        // tooltip after the input is cleared.
        var error = NameManager.Instance.checkRightful(nameInput.text);
        if (error != null) {
            nameInput.text = string.Empty;
            showTip(TooltipContainer, error);
            return;
        }
        _name = nameInput.text;
        _ageGroup = 0;
        if (_ageGroup < 0) {
            showTip(TooltipContainer_AgeGroup, "请选择年龄段。");
            return;
        }
        saveData();
        Request_Rename();
        if (UpdatePlayerName != null) {
            UpdatePlayerName();
        }
        GameCenter.Instance.UpdateUserInfo(GameRegister.getPlayerName(), string.Empty);

        // The chat channel changes only when the dialog was opened from chat and the age group
        // differs from the one loaded in Start.
        if (inChat && FriendMainDialog.Instance != null && _ageGroupOld != _ageGroup) {
            FriendMainDialog.Instance.ChangeChannel();
        }
        close();
    }

    void OnClose() {
        close();
    }

    /// <summary>
    /// Without a parent, the back button neither works nor closes the dialog, so the name has to be
    /// confirmed.
    /// </summary>
    public void OnHardwareBackButtonPressed(ref BackButtonFlags flags) {
        if (_parent == null) {
            flags.BackButtonEnabled = false;
            flags.CloseDialogInEngine = false;
        }
    }

    /// <summary>
    /// True until a name has been confirmed once.
    /// </summary>
    public static object isNotGiverName(object[] args) {
        return PlayerPrefs.GetInt("LtHadNamed", 0) == 0;
    }
    private int _ageGroupOld;
    private SVTooltip _tooltip;
    public GameObject btnRandomName;
    /// <summary>
    /// The random-name button is shown only for Chinese, the same language for which Start prefills
    /// a random name.
    /// </summary>
    public void SetRandomNameActive() {
        if (btnRandomName != null) {
            btnRandomName.SetActive(GameCenter.Instance.GameLanguage == SystemLanguage.Chinese);
        }
    }
}
