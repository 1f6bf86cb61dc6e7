/*
 * Drives one row of the achievement mission list, where a mission has three tiers with targets in
 * misstionNum[0..2] and rewards in missionReward[0..2]. SetUp stores the mission, adds a reward
 * cell for its current tier, shows the user-icon badge when that tier earns it, and calls
 * updateData. updateData shows progress toward the current tier and picks which of the collect,
 * unfinished or all-done buttons is active from missonCompleteNum and the isCollect flags.
 * OnclickCollect advances the level, marks that tier collected, rebuilds the panel, shows the
 * rewards and saves the user blob.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class missionItem : MonoBehaviour
{
    public UILabel missonName;
	public UISprite missonProcess;
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
    public GameObject btnCollect;
    public GameObject btnUnComplete;
    public GameObject btnAllComplete;
    public UILabel Curprogress;

	/// <summary>
	/// Set by SetUp; updateData and OnclickCollect read it, so SetUp must run before a click.
	/// </summary>
	private MarketMission Curmisson;

	public UISprite IconSp; 
	public GameObject AchieverewardGrid ;
    public GameObject AchieveRewardPrefab;
	public GameObject rewardIcon;
	public UISprite spriteIcon ;
    public GameObject[] iconBg;
  
	/// <summary>
	/// While false, updateData hides all three stars instead of positioning them.
	/// </summary>
	private bool showStars = false;  //是否显示星

	// Use this for initialization
	void Start()
	{
		
	}

	void OnDestroy(){
	}

	public void missionProChanged(MarketMission misson , int num =1)
	{
        // Adds num, 1 by default, to the mission's count and redraws the row; the count is not
        // capped at the last target.
        misson.missonCompleteNum += num;
		updateData(misson);
	}

	public void OnclickCollect()
	{
		// level counts collected tiers, so after the increment the tier just claimed is index
		// level-1; e.g. level 0 becomes 1, sets isCollect0 and grants missionReward[0].
		Curmisson.level += 1;
        // 记录领取情况
        if (Curmisson.level == 1)
        {
            Curmisson.isCollect0 = true;
        }
        else if (Curmisson.level == 2)
        {
            Curmisson.isCollect1 = true;
        } else if (Curmisson.level == 3)
        {
            Curmisson.isCollect2 = true;
        }
        MarketAchievementMissionsPanel.Instance.Init();
        // 奖励弹框
        List<MarketReward> rewards = new List<MarketReward>();
        rewards.Add(new MarketReward(Curmisson.missionReward[Curmisson.level-1].name, Curmisson.missionReward[Curmisson.level - 1].num, false));
        UserIconEarn userIconEarn = Curmisson.userIconEarn;
        if (userIconEarn != null)
        {
            UserIcon userIcon = MarketConfManager.instance.GetUserIcon(userIconEarn.id);
            // The user icon is listed as a reward only when the level just reached equals its star
            // and it is still locked; this only adds it to the rewards shown and does not change
            // its unlock flag.
            if (userIcon != null && Curmisson.level.Equals(userIconEarn.star) && !userIcon.unlock)
            {
                rewards.Add(new MarketReward("userIcon_" + userIcon.id, 1, false));
            }
        }
        if (rewards.Count > 0)
        {
            MarketRewardsManager.Instance.ShowRewards(rewards, false);
        }
        // Saved after the level and collect flags change so the claim is kept.
        SVGameManager.Instance.SaveUserBlob();
    }

	private void DooberReward(Vector3 loc , string item, int amount, int doorAmount = 1, int index = 0, Action reachCallback = null) {
		GameObject dooberGO = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0, false, doorAmount, index, false);

        dooberGO.layer = LayerMask.NameToLayer("MarketHud");
		
		MyDoober doober = dooberGO.GetComponent<MyDoober>();
        doober.transform.position = loc;
		doober.pauseTime = 0.3f;
		doober.flyTime = 0.3f;
		doober.textTime = 1f;
		doober.enableDooberSize = true;
		doober.sysLanguage = LanguageMgr.Instance.CurLanguageType;
        doober.inMarketHud = true;
        doober.ReachOutCallback = reachCallback;
	}


	/**
	 * 更新UI
	 */
	private void updateData(MarketMission misson)
	{
        UISpriteExtensions.SetSprite(IconSp, Curmisson.icon, isSetNativeSize: false, isSetClickedSprite: false, registerFilter: true);
        int level = 0;
        // Level 3 means all tiers are collected, so progress stays against the last target,
        // misstionNum[2]; levels 0 to 2 index their own tier.
        if (misson.level == 3)
        {
            level = 2;
        }
        else
        {
            level = misson.level;
        }
        Curprogress.text = misson.missonCompleteNum + "/" + misson.misstionNum[level];
		// Fill ratio; e.g. 15 done toward a target of 20 gives 0.75, and the ratio passes 1 once
		// the count exceeds the target.
		missonProcess.fillAmount = misson.missonCompleteNum*1.0f/misson.misstionNum[level];

        if (showStars)
        {
            float starX1 = (misson.misstionNum[0] * 1.0f / misson.misstionNum[2]) * 606 - 335;
            float starX2 = (misson.misstionNum[1] * 1.0f / misson.misstionNum[2]) * 606 - 335;
            star1.transform.localPosition = new Vector3(starX1, star1.transform.localPosition.y, star1.transform.localPosition.z);
            star2.transform.localPosition = new Vector3(starX2, star2.transform.localPosition.y, star2.transform.localPosition.z);
        } else
        {
            star1.SetActive(false);
            star2.SetActive(false);
            star3.SetActive(false);
        }
        // 设置按钮
        if (misson.missonCompleteNum < misson.misstionNum[0])
        {
            btnCollect.SetActive(false);
            btnUnComplete.SetActive(true);
            btnAllComplete.SetActive(false);
            rewardIconEffect(misson, false);
        } else if (misson.missonCompleteNum < misson.misstionNum[1])
        {
            if (misson.isCollect0)
            {
                btnCollect.SetActive(false);
                btnUnComplete.SetActive(true);
                btnAllComplete.SetActive(false);
                rewardIconEffect(misson, false);
            } else
            {
                btnCollect.SetActive(true);
                btnUnComplete.SetActive(false);
                btnAllComplete.SetActive(false);
                rewardIconEffect(misson, true);
            }
        } else if (misson.missonCompleteNum < misson.misstionNum[2])
        {
            if (misson.isCollect0 && misson.isCollect1)
            {
                btnCollect.SetActive(false);
                btnUnComplete.SetActive(true);
                btnAllComplete.SetActive(false);
                rewardIconEffect(misson, false);
            } else
            {
                btnCollect.SetActive(true);
                btnUnComplete.SetActive(false);
                btnAllComplete.SetActive(false);
                rewardIconEffect(misson, true);
            }
        } else
        {
            if (misson.isCollect0 && misson.isCollect1 && misson.isCollect2)
            {
                btnCollect.SetActive(false);
                btnUnComplete.SetActive(false);
                btnAllComplete.SetActive(true);
                rewardIconEffect(misson, false);
            } else
            {
                btnCollect.SetActive(true);
                btnUnComplete.SetActive(false);
                btnAllComplete.SetActive(false);
                rewardIconEffect(misson, true);
            }
        }
    }

    public void SetUp (MarketMission misson){

		Curmisson = misson;
        UserIcon userIcon = MarketConfManager.instance.GetUserIcon(misson.userIconEarn.id);
        missonName.text = LanguageConfManager.Instance.GetLanguageStrByKey("AchievementTaskDesc_" + Curmisson.id);
        GameObject reward = NGUITools.AddChild(AchieverewardGrid, AchieveRewardPrefab);
        // Clamps the reward index to 2 once all three tiers are collected, so the last reward
        // keeps showing.
        int level = 0;
        if (Curmisson.level < 3)
        {
            level = Curmisson.level;
        } else
        {
            level = 2;
        }
        reward.GetComponent<maintaskRewardItem>().SetUp(Curmisson.missionReward[level].name, Curmisson.missionReward[level].num);
        // Tier index sits one below the star level, so e.g. star 2 shows the badge when tier index
        // 1 is displayed.
        if (level == Curmisson.userIconEarn.star - 1)
        {
            rewardIcon.SetActive(true);
            iconBg[0].SetActive(true);
            iconBg[1].SetActive(false);
            UISpriteExtensions.SetSprite(spriteIcon, userIcon.imageUnlock, registerFilter: true);
        } else
        {
            rewardIcon.SetActive(false);
        }
        updateData(misson);
    }

    private void rewardIconEffect(MarketMission misson, bool ableEarn)
    {
    }

    private void unlockUserIcon(int level)
    {
        UserIconEarn userIconEarn = Curmisson.userIconEarn;
        if (userIconEarn != null)
        {
            UserIcon userIcon = MarketConfManager.instance.GetUserIcon(userIconEarn.id);
            if (userIcon != null && level.Equals(userIconEarn.star) && !userIcon.unlock)
            {
                userIcon.unlock = true;
                userIcon.redPointTip = true;
                MarketIconManager.RaiseUnlockIcon(userIcon);
                GameObject alert = SVUIManager.Instance.CreateRewardEarnAlert();
                alert.GetComponent<RewardEarnAlert>().init(userIcon.imageUnlock, string.Format("头像{0}", userIcon.id), 1.5f, EarnAlertStyle.Right);
            }
        }
    }
}
