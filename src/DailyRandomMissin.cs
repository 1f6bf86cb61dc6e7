/*
 * Shows one daily random mission row: its icon, a "completeNum/targetNum" progress label, its
 * description, and reward items from the config entry whose kind and grade match the mission.
 * Collecting shows those rewards, removes the mission of the same type from RandomMissionManager's
 * daily list and asks that manager for a replacement. It then redraws this row through SetUp and
 * saves the user blob. The buttons switch between collect and the uncollect/go pair, depending on
 * whether progress has reached the target.
 */
using System;
using UnityEngine;

public class DailyRandomMissin : MonoBehaviour
{
	public GameObject rewardGrid;

	public GameObject rewardPrefab;

	public GameObject btnCollect;

	public GameObject btnUnCollect;

	public GameObject btnGo;

	public UILabel lblProcess;

	public UISprite iconSprite;

	public UILabel lblDesc;

	private RandomMission curRandomMission;

	private MarketDailyMissionsPanel parent;

	public void SetUp(RandomMission randommission)
	{
		iconSprite.SetSprite(randommission.missionIcon, false, false, true, null);
		curRandomMission = randommission;
		// For example, 3 of 5 done reads "3/5".
		lblProcess.text = randommission.completeNum + "/" + randommission.targetNum;
		lblDesc.text = randommission.MissionDesc;
		int childCount = rewardGrid.transform.childCount;
		// Always destroys child 0. DestroyImmediate detaches the child at once, so the next child
		// moves to index 0; indexing by i would skip children or run past the end.
		for (int i = 0; i < childCount; i++)
		{
			UnityEngine.Object.DestroyImmediate(rewardGrid.transform.GetChild(0).gameObject);
		}
		// The reward entry must match both missionType and rewardgrade. With no match, the grid
		// stays empty but is still repositioned below.
		DailyRandomMissionReward dailyRandomMissionReward = MarketConfManager.instance.dailyRandomMissionRewards.Find((DailyRandomMissionReward v) => v.kind == randommission.missionType && v.grade == randommission.rewardgrade);
		if (dailyRandomMissionReward != null)
		{
			for (int j = 0; j < dailyRandomMissionReward.taskReward.Count; j++)
			{
				GameObject gameObject = NGUITools.AddChild(rewardGrid, rewardPrefab);
				gameObject.GetComponent<maintaskRewardItem>().SetUp(dailyRandomMissionReward.taskReward[j].name, dailyRandomMissionReward.taskReward[j].num);
			}
		}
		rewardGrid.GetComponent<UITable>().Reposition();
		// Progress at or above the target, such as 5/5 or 6/5, shows collect; 4/5 shows uncollect
		// and go.
		CheckBtns(randommission.completeNum >= randommission.targetNum);
	}

	public void OnclickCollect()
	{
		DailyRandomMissionReward dailyRandomMissionReward = MarketConfManager.instance.dailyRandomMissionRewards.Find((DailyRandomMissionReward v) => v.kind == curRandomMission.missionType && v.grade == curRandomMission.rewardgrade);
		System.Collections.Generic.List<MarketReward> list = new System.Collections.Generic.List<MarketReward>();
		for (int i = 0; i < dailyRandomMissionReward.taskReward.Count; i++)
		{
			string itemID = dailyRandomMissionReward.taskReward[i].name;
			int amount = dailyRandomMissionReward.taskReward[i].num;
			list.Add(new MarketReward(itemID, amount, false));
		}
		if (list.Count > 0)
		{
			MarketRewardsManager.Instance.ShowRewards(list, false);
		}
		// Removal is by missionType, so the first daily entry with that type is removed, found
		// through Find rather than by the reference this row holds.
		RandomMission randomMission = RandomMissionManager.instance.dailyMissionDatas.Find((RandomMission v) => v.missionType == curRandomMission.missionType);
		RandomMissionManager.instance.dailyMissionDatas.Remove(randomMission);
		// The same row is reused for the replacement mission, and the save runs only after the
		// list has changed and the row is redrawn.
		RandomMission randommision = RandomMissionManager.instance.GetRandommision();
		SetUp(randommision);
		SVGameManager.Instance.SaveUserBlob(true, false);
	}

	private void CheckBtns(bool isShow)
	{
		if (isShow)
		{
			btnCollect.SetActive(true);
			btnUnCollect.SetActive(false);
			btnGo.SetActive(false);
		}
		else
		{
			btnCollect.SetActive(false);
			btnUnCollect.SetActive(true);
			btnGo.SetActive(true);
		}
	}

	/// <summary>
	/// Creates a doober at the fixed position (0, 0, -2) with no pause. It is set not to add to
	/// inventory or grant immediately, and it is flagged as shown in the market HUD; reachCallback
	/// is handed over as its ReachOutCallback.
	/// </summary>
	public void DooberReward(string item, int amount, int doorAmount = 1, int index = 0, Action reachCallback = null)
	{
		GameObject gameObject = SVUIManager.Instance.CreateMyDoober(item, amount, new Vector3(0f, 0f, -2f), 0f, false, doorAmount, index, true);
		MyDoober component = gameObject.GetComponent<MyDoober>();
		component.pauseTime = 0f;
		component.enableDooberSize = true;
		component.addInventory = false;
		component.grantImmediately = false;
		component.ReachOutCallback = reachCallback;
		component.sysLanguage = LanguageMgr.Instance.CurLanguageType;
		component.inMarketHud = true;
	}

	private void OnGuideClick()
	{
		LTComm.Singleton<MarketMissionGuideManager>.Instance.GuideDailyMission(curRandomMission);
	}
}
