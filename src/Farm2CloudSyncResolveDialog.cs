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

	private void Close()
	{
		base.GetComponent<SVDialog>().CloseDialog(false, false);
	}

	private string ColorizeDiff(long v1, long v2, object obj)
	{
		long num = v1 - v2;
		if (num > 0L)
		{
			return "[00AF00]" + obj;
		}
		return obj.ToString();
	}

	public void DisplayLocalVsRemoteOptions(Farm2CloudSync.CloudSyncInfo localInfo, Farm2CloudSync.CloudSyncInfo remoteInfo, bool canCancel, Action<Farm2CloudSyncResolveDialog.Choice> choiceMadeCallback)
	{
		if (choiceMadeCallback == null)
		{
			throw new ArgumentException("choiceMadeCallback must not be null!");
		}
		long? level = localInfo.Level;
		long num = (level == null) ? 0L : level.Value;
		bool flag = num < 4L;
		this.TitleText.LocKey = ((!flag) ? "CloudSyncResolve_Title" : "CloudSyncResolve_WelcomeBackTitle");
		this.TitleText.Localize(new object[0]);
		if (this.HelpText != null)
		{
			if (flag)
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
		this.PopulateDetails(localInfo, remoteInfo, this.LocalLastPlayed, this.LocalLevel, this.LocalXP, this.LocalXPMeter, this.LocalCoins, this.LocalKeys, this.ChooseLocalButtonAnim, this.ChooseLocalButtonGlow);
		this.PopulateDetails(remoteInfo, localInfo, this.RemoteLastPlayed, this.RemoteLevel, this.RemoteXP, this.RemoteXPMeter, this.RemoteCoins, this.RemoteKeys, this.ChooseRemoteButtonAnim, this.ChooseRemoteButtonGlow);
		this.ChooseLocalButton.Clicked += delegate(SVButtonCallDelegate param)
		{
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
		flags.BackButtonEnabled = false;
	}

	private void PopulateDetails(Farm2CloudSync.CloudSyncInfo info, Farm2CloudSync.CloudSyncInfo other, SVLocLabel lLastPlayed, UILabel lLevel, UILabel lXP, UISprite sXPMeter, UILabel lCoins, UILabel lKeys, Animation buttonAnim, GameObject buttonGlow)
	{
		long num;
		long num2;
		long? xp = info.XP;
		this.GetCurrentAndNextProtoLevel((xp == null) ? 0L : xp.Value, out num, out num2);
		long num3;
		long num4;
		long? xp2 = other.XP;
		this.GetCurrentAndNextProtoLevel((xp2 == null) ? 0L : xp2.Value, out num3, out num4);
		long? lastPlayed = info.LastPlayed;
		long num5 = (lastPlayed == null) ? SVTime.CurrentUnix() : lastPlayed.Value;
		long num6 = Math.Max(1L, SVTime.CurrentUnix() - num5);
		object[] obj = new object[]
		{
			"lastPlayed",
			SVTime.SecondsAsFormattedString((int)num6, int.MaxValue, "dhms%")
		};
		lLastPlayed.Localize(obj);
		long? level = info.Level;
		lLevel.text = ((level == null) ? 1L : level.Value).ToString();
		string v = (num2 != 0L) ? string.Format("{0}/{1}", num, num2) : num.ToString();
		long? xp3 = info.XP;
		long? xp4 = other.XP;
		lXP.text = this.ColorizeDiff((xp3 == null) ? 0L : xp3.Value, (xp4 == null) ? 0L : xp4.Value, v);
		sXPMeter.fillAmount = ((num2 != 0L) ? ((float)num / (float)num2) : 0f);
		long? coins = info.Coins;
		lCoins.text = ((coins == null) ? 0L : coins.Value).ToString();
		long? keys = info.Keys;
		lKeys.text = ((keys == null) ? 0L : keys.Value).ToString();
		long? xp5 = info.XP;
		long? xp6 = other.XP;
		bool flag = ((xp5 == null) ? 0L : xp5.Value) > ((xp6 == null) ? 0L : xp6.Value);
		if (flag && buttonAnim != null)
		{
			buttonAnim.Play();
		}
		if (buttonGlow != null)
		{
			buttonGlow.SetActive(flag);
		}
	}

	private void ShowConfirmationIfNecessary(Farm2CloudSync.CloudSyncInfo info, Farm2CloudSync.CloudSyncInfo otherInfo, Action<bool> callback)
	{
		if (this.CautionDialog == null)
		{
			callback(true);
		}
		else
		{
			string text = null;
			string text2 = null;
			long? xp = info.XP;
			long? xp2 = otherInfo.XP;
			if (((xp == null) ? 0L : xp.Value) < ((xp2 == null) ? 0L : xp2.Value))
			{
				long? level = info.Level;
				if (((level == null) ? 0L : level.Value) < 4L)
				{
					text = "CloudSyncResolve_Confirm_NewGame";
					text2 = "CloudSyncResolve_ConfirmButton_NewGame";
				}
				else
				{
					text = "CloudSyncResolve_Confirm_LessProgress";
					text2 = "CloudSyncResolve_ConfirmButton_ChooseThisSavedGame";
				}
			}
			if (text != null)
			{
				Farm2CloudSyncCautionDialog cautionDialog = LANNEFENManager.Instance.OpenDialog(this.CautionDialog).GetComponent<Farm2CloudSyncCautionDialog>();
				cautionDialog.TitleText.LocKey = "CloudSyncResolve_ConfirmTitle";
				cautionDialog.TitleText.Localize(new object[0]);
				cautionDialog.HelpText.LocKey = text;
				cautionDialog.HelpText.Localize(new object[0]);
				cautionDialog.RedButtonText.LocKey = text2;
				cautionDialog.RedButtonText.Localize(new object[0]);
				cautionDialog.GreenButtonText.LocKey = "CloudSyncResolve_ConfirmButton_ChooseAgain";
				cautionDialog.GreenButtonText.Localize(new object[0]);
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
