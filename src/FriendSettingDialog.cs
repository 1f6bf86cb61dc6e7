/*
 * Hosts the friend settings tabs and links closing them back to the friend-invitation guided flow.
 * Start registers the static instance, hooks the close button and selects defaultTab, and it hides
 * the QR code and shake tabs when GameCenter's isShowWXShare is off. SetDefaultTab changes which
 * tab Start selects, either by tab or by FriendTabName, so it only matters before Start. Closing
 * during the OpenFriendSettingDialog step either advances the flow with the friend info or jumps
 * to FriGridReorder.
 */
using UnityEngine;

public class FriendSettingDialog : MonoBehaviour {
    public FriendSettingTab defaultTab;
    public FriendSettingTab findFriendTab;
    public FriendSettingTab nearbyTab;
    public FriendSettingTab qrCodeTab;
    public FriendSettingTab shakeTab;
    public GameObject Tabs;
    public static FriendSettingDialog instance = null;
    public GameObject spinnerSun;
    public GameObject closeBtn;
    
    /// <summary>
    /// Read by FriendSettingTab.OnClick; while true, tab taps are ignored.
    /// </summary>
    public static bool isFresh;
    public static bool isNearBy;
	// Use this for initialization
	void Start () {
        instance = this;
        // Paired with the removal in OnDestroy, so a destroyed dialog's callback is not left on
        // the button.
        closeBtn.GetComponent<SVButtonCloseDialog>().OnCloseButtonPressed += closeCallback;
        if (defaultTab != null) {
            defaultTab.Select();
        }
        if (!GameCenter.Instance.isShowWXShare) {
            qrCodeTab.gameObject.SetActive(false);
            shakeTab.gameObject.SetActive(false);
        }
	}

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        closeBtn.GetComponent<SVButtonCloseDialog>().OnCloseButtonPressed -= closeCallback;
    }

    private void closeCallback()
    {
        // Does nothing unless the invitation dialog exists and its flow is at the
        // OpenFriendSettingDialog step.
        if (FriendInvitationDialog.Instance == null || FriendInvitationDialog.FlowStep != MissStep.OpenFriendSettingDialog) {
            return;
        }

        if (FriendInvitationDialog.FlowFriInfo != null) {
            FriendInvitationDialog.Instance.UpdateFlow();
        } else {
            FriendInvitationDialog.Instance.JumpFlowStep(MissStep.FriGridReorder);
        }
        spinnerSun.gameObject.SetActive(false);
    }

    /// <summary>
    /// A null tab keeps the current default.
    /// </summary>
    public void SetDefaultTab(FriendSettingTab tab)
    {
        if (tab != null) {
            defaultTab = tab;
        }
    }
    
    public void SetDefaultTab(FriendTabName tab)
    {
        switch (tab) {
            case FriendTabName.FindFriendTab:
                SetDefaultTab(findFriendTab);
                break;
            case FriendTabName.NearbyTab:
                SetDefaultTab(nearbyTab);
                break;
            case FriendTabName.QrCodeTab:
                SetDefaultTab(qrCodeTab);
                break;
            case FriendTabName.ShakeTab:
                SetDefaultTab(shakeTab);
                break;
            // Any other value falls back to the find-friend tab.
            default:
                SetDefaultTab(findFriendTab);
                break;
        }
    }
    
}
