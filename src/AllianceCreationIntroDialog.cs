/*
 * Fills an alliance intro dialog with the current alliance's name and doubled-size banners and
 * plays a sound; it asks the UI manager to close it when no alliance is current or OK is clicked.
 */
using UnityEngine;

public class AllianceCreationIntroDialog : MonoBehaviour
{
	public UILabel AllianceNameLabel;
	public SVButtonCallDelegate OkButton;
	public SVDialog NextDialog;
	public UISprite LeftBanner;
	public UISprite RightBanner;
	
	private void Awake()
	{
		AllianceInfo alliance_info = AllianceManager.CurrentAlliance;
		if (alliance_info == null) // this should never happen, but it seems to on occasion
		{
			SVUIManager.Instance.CloseDialog(gameObject, true, false);
			return;
		}
		
		AllianceNameLabel.text = alliance_info.Name;
		LeftBanner.SetSprite(alliance_info.BannerIcon);
		LeftBanner.transform.localScale *= 2.0f;
		RightBanner.SetSprite(alliance_info.BannerIcon);
		RightBanner.transform.localScale *= 2.0f;
		SVEngineNotifications.RaiseSound("sndAlliances");
		
		// The handler is attached only after the early return, so a dialog closed for lack of an
		// alliance never wires up OK.
		OkButton.Clicked += OnOkButtonClicked;
	}
	
	private void OnOkButtonClicked(SVButtonCallDelegate dispatchingComponent)
	{
		SVUIManager.Instance.CloseDialog(gameObject, false, false);
	}
}
