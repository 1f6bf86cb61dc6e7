/*
 * Unity dialog that lets the player choose between the local save and the cloud save.
 * DisplayLocalVsRemoteOptions fills both panels with PopulateDetails, comparing each side with the
 * other, so the side with more XP is highlighted. It then wires the buttons. Picking a side goes
 * through ShowConfirmationIfNecessary, which may open a caution dialog first. The choice callback
 * runs only after confirmation, once this dialog is closed. The hardware back button is disabled,
 * so a choice can only come from the buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Farm2CloudSyncResolveDialog : MonoBehaviour, IHardwareBackButtonHandler
{
	public enum Choice
	{
		KeepLocal,
		KeepRemote,
		Cancel
	}

	public SVLocLabel TitleText;

	public SVLocLabel HelpText;

	public SVLocLabel LocalTitle;

	public SVLocLabel LocalLastPlayed;

	public UILabel LocalLevel;

	public UILabel LocalXP;

	public UISprite LocalXPMeter;

	public UILabel LocalCoins;

	public UILabel LocalKeys;

	public SVButtonCallDelegate ChooseLocalButton;

	public Animation ChooseLocalButtonAnim;

	public GameObject ChooseLocalButtonGlow;

	public SVLocLabel RemoteTitle;

	public SVLocLabel RemoteLastPlayed;

	public UILabel RemoteLevel;

	public UILabel RemoteXP;

	public UISprite RemoteXPMeter;

	public UILabel RemoteCoins;

	public UILabel RemoteKeys;

	public SVButtonCallDelegate ChooseRemoteButton;

	public Animation ChooseRemoteButtonAnim;

	public GameObject ChooseRemoteButtonGlow;

	public SVButtonCallDelegate NeedMoreInfoButton;

	public SVDialog CautionDialog;

	/// <summary>
	/// Closes through the SVDialog component on the same GameObject.
	/// </summary>
	private void Close()
	{
		base.GetComponent<SVDialog>().CloseDialog(false, false);
	}

	/// <summary>
	/// Only the sign of v1 - v2 matters. For example, 120 vs 100 prefixes the "[00AF00]" color tag
	/// to the text. Equal or lower values return the plain text.
	/// </summary>
	private string ColorizeDiff(long v1, long v2, object displayValue)
	{
		long difference = v1 - v2;
		if (difference > 0L)
		{
			return "[00AF00]" + displayValue;
		}
		return displayValue.ToString();
	}

	public void DisplayLocalVsRemoteOptions(Farm2CloudSync.CloudSyncInfo localInfo, Farm2CloudSync.CloudSyncInfo remoteInfo, bool canCancel, Action<Farm2CloudSyncResolveDialog.Choice> choiceMadeCallback)
	{
		if (choiceMadeCallback == null)
		{
			throw new ArgumentException("choiceMadeCallback must not be null!");
		}
		// A missing level counts as 0. Below 4 is treated as a new game: the welcome-back title
		// and new-game help are shown. Otherwise the help text is hidden.
		long? level = localInfo.Level;
		long localLevel = (level == null) ? 0L : level.Value;
		bool isNewGame = localLevel < 4L;
		this.TitleText.LocKey = ((!isNewGame) ? "CloudSyncResolve_Title" : "CloudSyncResolve_WelcomeBackTitle");
		this.TitleText.Localize(new object[0]);
		// HelpText is optional; without it, only the title changes.
		if (this.HelpText != null)
		{
			if (isNewGame)
			{
				this.HelpText.LocKey = "CloudSyncResolve_NewGameText";
				this.HelpText.Localize(new object[0]);
			}
			else
			{
				this.HelpText.gameObject.SetActive(false);
			}
		}
		this.LocalTitle.LocKey = "CloudSyncResolve_LocalSave";
		this.LocalTitle.Localize(new object[0]);
		this.RemoteTitle.LocKey = "CloudSyncResolve_CloudSave";
		this.RemoteTitle.Localize(new object[0]);
		// Each side is compared with the other, so only a side with strictly more XP animates and
		// glows; with equal XP neither does.
		this.PopulateDetails(localInfo, remoteInfo, this.LocalLastPlayed, this.LocalLevel, this.LocalXP, this.LocalXPMeter, this.LocalCoins, this.LocalKeys, this.ChooseLocalButtonAnim, this.ChooseLocalButtonGlow);
		this.PopulateDetails(remoteInfo, localInfo, this.RemoteLastPlayed, this.RemoteLevel, this.RemoteXP, this.RemoteXPMeter, this.RemoteCoins, this.RemoteKeys, this.ChooseRemoteButtonAnim, this.ChooseRemoteButtonGlow);
		this.ChooseLocalButton.Clicked += delegate(SVButtonCallDelegate param)
		{
			// The chosen side is checked against the other side. If the player declines the
			// caution, this dialog stays open and no choice is reported.
			this.ShowConfirmationIfNecessary(localInfo, remoteInfo, delegate(bool confirmed)
			{
				if (confirmed)
				{
					this.Close();
					choiceMadeCallback(Farm2CloudSyncResolveDialog.Choice.KeepLocal);
				}
			});
		};
		this.ChooseRemoteButton.Clicked += delegate(SVButtonCallDelegate param)
		{
			this.ShowConfirmationIfNecessary(remoteInfo, localInfo, delegate(bool confirmed)
			{
				if (confirmed)
				{
					this.Close();
					choiceMadeCallback(Farm2CloudSyncResolveDialog.Choice.KeepRemote);
				}
			});
		};
		this.NeedMoreInfoButton.Clicked += delegate(SVButtonCallDelegate a)
		{
			GameSettingsDialog.ShowPlayerSupportPage();
		};
	}

	/// <summary>
	/// Walks the levels in enumeration order and stops at the first one whose requirement exceeds
	/// xpAmount. For example, requirements 0, 100 and 250 with 130 XP give 30 within the level and
	/// 150 between levels. Past the last level, the between value is 0. If no level is reached, the
	/// within value is 0.
	/// </summary>
	private void GetCurrentAndNextProtoLevel(long xpAmount, out long xpWithinLevel, out long xpBetweenLevels)
	{
		ProtoLevel protoLevel = null;
		ProtoLevel protoLevel2 = null;
		using (IEnumerator<ProtoLevel> enumerator = SVProtoDatabase.GetDataByType<ProtoLevel>(true).Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ProtoLevel protoLevel3 = enumerator.Current;
				if (protoLevel3.xpRequirement <= xpAmount)
				{
					protoLevel = protoLevel3;
				}
				else
				{
					protoLevel2 = protoLevel3;
					break;
				}
			}
		}
		xpWithinLevel = ((protoLevel != null) ? (xpAmount - protoLevel.xpRequirement) : 0L);
		xpBetweenLevels = ((protoLevel == null || protoLevel2 == null) ? 0L : (protoLevel2.xpRequirement - protoLevel.xpRequirement));
	}

	public void OnHardwareBackButtonPressed(ref BackButtonFlags flags)
	{
		// Blocks the back button so the dialog cannot be dismissed without a choice.
		flags.BackButtonEnabled = false;
	}

	private void PopulateDetails(Farm2CloudSync.CloudSyncInfo info, Farm2CloudSync.CloudSyncInfo other, SVLocLabel lLastPlayed, UILabel lLevel, UILabel lXP, UISprite sXPMeter, UILabel lCoins, UILabel lKeys, Animation buttonAnim, GameObject buttonGlow)
	{
		long xpWithinLevel;
		long xpBetweenLevels;
		long? xp = info.XP;
		this.GetCurrentAndNextProtoLevel((xp == null) ? 0L : xp.Value, out xpWithinLevel, out xpBetweenLevels);
		long otherXpWithinLevel;
		long otherXpBetweenLevels;
		long? xp2 = other.XP;
		this.GetCurrentAndNextProtoLevel((xp2 == null) ? 0L : xp2.Value, out otherXpWithinLevel, out otherXpBetweenLevels);
		long? lastPlayed = info.LastPlayed;
		// A missing LastPlayed means "now". The elapsed time is raised to at least 1 second before
		// formatting.
		long lastPlayedTime = (lastPlayed == null) ? SVTime.CurrentUnix() : lastPlayed.Value;
		long secondsSincePlayed = Math.Max(1L, SVTime.CurrentUnix() - lastPlayedTime);
		object[] localizeArgs = new object[]
		{
			"lastPlayed",
			SVTime.SecondsAsFormattedString((int)secondsSincePlayed, int.MaxValue, "dhms%")
		};
		lLastPlayed.Localize(localizeArgs);
		long? level = info.Level;
		// A missing level shows as 1 here, while the new-game checks treat it as 0.
		lLevel.text = ((level == null) ? 1L : level.Value).ToString();
		// Shows "30/150" when a next level exists, else only the XP within the level.
		string v = (xpBetweenLevels != 0L) ? string.Format("{0}/{1}", xpWithinLevel, xpBetweenLevels) : xpWithinLevel.ToString();
		long? xp3 = info.XP;
		long? xp4 = other.XP;
		// Coloring compares total XP, not XP within the level.
		lXP.text = this.ColorizeDiff((xp3 == null) ? 0L : xp3.Value, (xp4 == null) ? 0L : xp4.Value, v);
		// The meter fills to 30/150 = 0.2 in the example above, and is empty when there is no next
		// level.
		sXPMeter.fillAmount = ((xpBetweenLevels != 0L) ? ((float)xpWithinLevel / (float)xpBetweenLevels) : 0f);
		long? coins = info.Coins;
		lCoins.text = ((coins == null) ? 0L : coins.Value).ToString();
		long? keys = info.Keys;
		lKeys.text = ((keys == null) ? 0L : keys.Value).ToString();
		long? xp5 = info.XP;
		long? xp6 = other.XP;
		bool hasMoreXp = ((xp5 == null) ? 0L : xp5.Value) > ((xp6 == null) ? 0L : xp6.Value);
		// The animation is only started here, while the glow is switched both on and off.
		if (hasMoreXp && buttonAnim != null)
		{
			buttonAnim.Play();
		}
		if (buttonGlow != null)
		{
			buttonGlow.SetActive(hasMoreXp);
		}
	}

	/// <summary>
	/// Decides whether choosing info over otherInfo needs a warning. With no caution dialog
	/// assigned, the choice is confirmed at once. A warning appears only when the chosen side has
	/// strictly less XP. Its wording uses new-game text when the chosen level is below 4, and
	/// less-progress text otherwise.
	/// </summary>
	private void ShowConfirmationIfNecessary(Farm2CloudSync.CloudSyncInfo info, Farm2CloudSync.CloudSyncInfo otherInfo, Action<bool> callback)
	{
		if (this.CautionDialog == null)
		{
			callback(true);
		}
		else
		{
			string helpKey = null;
			string redButtonKey = null;
			long? xp = info.XP;
			long? xp2 = otherInfo.XP;
			if (((xp == null) ? 0L : xp.Value) < ((xp2 == null) ? 0L : xp2.Value))
			{
				long? level = info.Level;
				if (((level == null) ? 0L : level.Value) < 4L)
				{
					helpKey = "CloudSyncResolve_Confirm_NewGame";
					redButtonKey = "CloudSyncResolve_ConfirmButton_NewGame";
				}
				else
				{
					helpKey = "CloudSyncResolve_Confirm_LessProgress";
					redButtonKey = "CloudSyncResolve_ConfirmButton_ChooseThisSavedGame";
				}
			}
			if (helpKey != null)
			{
				Farm2CloudSyncCautionDialog cautionDialog = LANNEFENManager.Instance.OpenDialog(this.CautionDialog).GetComponent<Farm2CloudSyncCautionDialog>();
				cautionDialog.TitleText.LocKey = "CloudSyncResolve_ConfirmTitle";
				cautionDialog.TitleText.Localize(new object[0]);
				cautionDialog.HelpText.LocKey = helpKey;
				cautionDialog.HelpText.Localize(new object[0]);
				cautionDialog.RedButtonText.LocKey = redButtonKey;
				cautionDialog.RedButtonText.Localize(new object[0]);
				cautionDialog.GreenButtonText.LocKey = "CloudSyncResolve_ConfirmButton_ChooseAgain";
				cautionDialog.GreenButtonText.Localize(new object[0]);
				// The result is the caution dialog's Choice, reported when that dialog closes.
				cautionDialog.Closed += delegate
				{
					callback(cautionDialog.Choice);
				};
			}
			else
			{
				callback(true);
			}
		}
	}
}
