/*
 * Drives one row of the main missions panel for a single task. SetUp stores the task and parent
 * panel, adds one reward child per MainTaskReward and calls UpdateMsg. UpdateMsg fills the icon
 * and localized text per TaskKind and hands the goal check to CheckBtns, which picks the visible
 * buttons. onClickCollect advances the stored current-mission id, marks the task earned, shows its
 * rewards, tweens the row out and saves. A short coroutine then asks the parent to refresh the row
 * for the kind MarketMissionManager picks. OnGuideClick opens the guide matching the task's kind.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainTaskItem:MonoBehaviour
{
	public UISprite IconSp;
	public UILabel lbProgress;
	public UILabel lbDesc;
	public GameObject rewardPrefab;
	public GameObject rewardParent;
		
	public GameObject PriseLv;
	public  UISprite[] PriseSp;
	string[] priseSpriteName={"hongxin", "zuanshi", "yinguang","huangguan"};	
		
	public GameObject btnCollect;
	public GameObject btnUnCollect;
	public GameObject btnAleradyCollect;
	public GameObject btnGo;
	public GameObject btnGo_Gray;

	MainTask curMaintask;
	MarketMainMissionsPanel parent;
	public GameObject root;
	public void SetUp(MainTask maintask,MarketMainMissionsPanel parent)
	{
			// Reset to the unmet value; CheckBtns overwrites it once UpdateMsg runs.
			lbProgress.text="0/1";
			// Assigned before UpdateMsg because CheckBtns reads curMaintask to look up the earned
			// flag.
			curMaintask=maintask;
			this.parent=parent;
			int rewardNum=maintask.maintaskReward.Count;
			for(int i=0;i<rewardNum;i++)
			{
					// Each reward gets its own child under rewardParent, in the order the rewards
					// were parsed.
					GameObject rewardItem=NGUITools.AddChild(rewardParent,rewardPrefab);
					rewardItem.GetComponent<maintaskRewardItem>().SetUp(maintask.maintaskReward[i].name, maintask.maintaskReward[i].num);
			}
			UpdateMsg(maintask);
			
	}
	
	
		///领取任务奖励
	public void onClickCollect()
	{
			// The stored current id for this kind is advanced first; SetCurMainMissionIdByKind
			// clamps it to the kind's highest Taskid, so collecting the last task leaves the id at
			// that maximum.
			MainTaskManager.instance.SetCurMainMissionIdByKind(curMaintask.TaskKind, MainTaskManager.instance.GetCurMainMissionIdByKind(curMaintask.TaskKind) + 1);
			// This earned flag is what CheckBtns later reads to show the already-collected button
			// instead of collect.
			MainTaskManager.instance.SetMainMissionsEarn(curMaintask.TaskKind, curMaintask.Taskid, true);
			int rewardNum=curMaintask.maintaskReward.Count ;
			List<MarketReward> marketRewards = new List<MarketReward>();
			for(int i=0;i<rewardNum;i++)
			{
					string rewardKey=curMaintask.maintaskReward[i].name;
					int rewardValue=curMaintask.maintaskReward[i].num;

					marketRewards.Add(new MarketReward(rewardKey, rewardValue, false));
			}
			// Skipped when the task has no rewards, so ShowRewards is never handed an empty list.
			if(marketRewards.Count>0)
			{
					MarketRewardsManager.Instance.ShowRewards(marketRewards,false);
			}
			// GetMissionById clamps to the kind's last task, so after the final task curMaintask
			// stays on that same task.
			curMaintask=GetNextTask(curMaintask);
			parent.curBtnIndex=-1;	
				
			SVDialog.TweenOut(this.gameObject);
			// The refresh runs 0.1 seconds later, while the blob save on the next line runs right
			// away, so the saved data already holds the advanced id and earned flag.
			StartCoroutine(upDateNextMission());
            SVGameManager.Instance.SaveUserBlob(true);
				 
        

	}
	private MainTask GetNextTask(MainTask task)
	{
			return MainTaskManager.instance.GetMissionById(task.TaskKind,task.Taskid+1);
	}
	
	public void UpdateMsg(MainTask task)
	{
			// A null task leaves every widget as it was.
			if(task==null)
				{
						return;
				}
			
			IconSp.SetSprite(task.taskIcon);
			// PriseLv is hidden for every kind and turned back on only for kind 0.
			PriseLv.SetActive(false);
			switch(task.TaskKind)
			{
			case 0:
					PriseLv.SetActive(true);
					int priseValue=task.targetNum;
					MarketPriseLevelConf priseLevelConf=MarketConfManager.instance.GetMarketPriseLevelConfByPriseLevel(priseValue);
					if(priseLevelConf!=null)
					{
							// Every sprite gets the level's icon, but only the first smallLevel
							// stay active; with four sprites and smallLevel 2, indices 0 and 1
							// show and 2 and 3 hide.
							for(int i=0; i<PriseSp.Length; i++) 
							{
									PriseSp[i].spriteName = priseLevelConf.icon;
									PriseSp[i].gameObject.SetActive(i < priseLevelConf.smallLevel ? true : false);
							}
					}
					lbDesc.text=string.Format(LanguageConfManager.Instance.GetLanguageStrByKey(task.LanguageName));
			
					// Each case repeats the goal test of MainTask.ableEarn for its kind, so the
					// two must be changed together.
					CheckBtns(task.targetNum<=MainTaskManager.instance.GetTaskLevelBykind(0));
					break;
			case 1:
				
					lbDesc.text=string.Format(LanguageConfManager.Instance.GetLanguageStrByKey(task.LanguageName),task.targetNum);
					CheckBtns(task.targetNum<=MainTaskManager.instance.GetTaskLevelBykind(1));
					break;
			case 2:
				
					MarketGoodConf conf_58=MarketConfManager.instance.GetGoodDataById(System.Convert.ToInt32(task.taskName));
					lbDesc.text=string.Format(LanguageConfManager.Instance.GetLanguageStrByKey(task.LanguageName),conf_58.NameForCureentLanguage());
					CheckBtns(MainTaskManager.instance.getTaskGoodsJinhuo(System.Convert.ToInt32(task.taskName)));
					break;
			case 3:
				
					MarketGoodConf conf_59=MarketConfManager.instance.GetGoodDataById(System.Convert.ToInt32(task.taskName));
					lbDesc.text=string.Format(LanguageConfManager.Instance.GetLanguageStrByKey(task.LanguageName),conf_59.NameForCureentLanguage());
			
					CheckBtns(MainTaskManager.instance.getTaskGoodsShangjia(System.Convert.ToInt32(task.taskName)));
					break;
			case 4:
				
					MarketGoodConf conf_60=MarketConfManager.instance.GetGoodDataById(System.Convert.ToInt32(task.taskName));
					lbDesc.text=string.Format(LanguageConfManager.Instance.GetLanguageStrByKey(task.LanguageName),conf_60.NameForCureentLanguage());
			
					CheckBtns(conf_60.level>=task.targetNum);
					break;
			case 5:
		
					lbDesc.text=string.Format(LanguageConfManager.Instance.GetLanguageStrByKey(task.LanguageName),task.targetNum);
					bool isEarnFive=false;
					for (int j=0;j<SuperMarket.Instance.shelfList.Count;j++)
					{
							MarketShelf ms=SuperMarket.Instance.shelfList[j].GetComponent<MarketShelf>();
							if((int)ms.Level >= task.targetNum)
							{
									isEarnFive=true;
									break;
							}
					}
					CheckBtns(isEarnFive);
					break;
			case 6:
					bool isEarnSix=false;
					MarketShopData shopConf=LTComm.Singleton<SuperMarketMgr>.Instance.shopDatas.Find(v=>v.id == System.Convert.ToInt32(task.taskName));
				
					// Without a matching shop no description is written and the goal counts as
					// unmet.
					if(shopConf!=null)
					{
							lbDesc.text=string.Format(LanguageConfManager.Instance.GetLanguageStrByKey(task.LanguageName),LanguageConfManager.Instance.GetLanguageStrByKey(shopConf.CurShopConf.name),task.targetNum);
							if(shopConf.curLevel>=task.targetNum)
							{
									isEarnSix=true;
							}
					}
					CheckBtns(isEarnSix);
					break;
			case 7:
					bool isEarnSeven=false;
					for(int j=0;j<LTComm.Singleton<SuperMarketMgr>.Instance.houseDatas.Count;j++)
					{
							if(LTComm.Singleton<SuperMarketMgr>.Instance.houseDatas[j].level>=task.targetNum)
							{
									isEarnSeven=true;
									break;
							}
					}
					lbDesc.text=string.Format(LanguageConfManager.Instance.GetLanguageStrByKey(task.LanguageName),task.targetNum);
					CheckBtns(isEarnSeven);
					break;
			case 8:
					// Here taskName serves as an index into marketStarNpcs, while the level check
					// passes the same number to TaskgetNpcLevel.
					string NpcName=MarketConfManager.instance.marketStarNpcs[System.Convert.ToInt32(task.taskName)].name;
					lbDesc.text=string.Format(LanguageConfManager.Instance.GetLanguageStrByKey(task.LanguageName),NpcName,task.targetNum);
			
					CheckBtns(MarketStarNpcManager.instance.TaskgetNpcLevel(System.Convert.ToInt32(task.taskName))>=task.targetNum);
					break;
			case 9:
					MarketDecorateConf marketDecorate=MarketConfManager.instance.marketDecorates.Find(v=>v.id == System.Convert.ToInt32(task.taskName));
					
					// When no decoration matches, CheckBtns is not called and the buttons keep
					// their previous state.
					if(marketDecorate!=null)
					{
							lbDesc.text=string.Format(LanguageConfManager.Instance.GetLanguageStrByKey(task.LanguageName),marketDecorate.name,task.targetNum);
							CheckBtns( marketDecorate.DecorateAccount>=task.targetNum);
					}
					break;

				
			}
			// Stored after the switch; callers that show a new task must set curMaintask first, as
			// SetUp does, because CheckBtns reads it.
			curMaintask=task;
			
		
	}
	
	/// <summary>
	/// Three outcomes: met and earned shows only the already-collected button, met and unearned
	/// shows only collect, and unmet shows uncollect plus either the go button or its gray copy, as
	/// MarketMissionGuideManager decides for the kind.
	/// </summary>
	void CheckBtns(bool isShow)
	{
			if(isShow)
			{
					bool isEarn=MainTaskManager.instance.GetMainMissionsEarn(curMaintask.TaskKind, curMaintask.Taskid);
					if(isEarn==true)
					{
							btnCollect.SetActive(false);
							btnUnCollect.SetActive(false);
							btnAleradyCollect.SetActive(true);
							btnGo.SetActive(false);
							btnGo_Gray.SetActive(false);
					}
					else
					{
							btnCollect.SetActive(true);
							btnUnCollect.SetActive(false);
							btnAleradyCollect.SetActive(false);
							btnGo.SetActive(false);
							btnGo_Gray.SetActive(false);
					}
			
					// Progress is shown as binary: "1/1" when met, "0/1" otherwise.
					lbProgress.text="1/1";
			}
			else
			{
					btnCollect.SetActive(false);
					btnUnCollect.SetActive(true);
					btnAleradyCollect.SetActive(false);
					if(LTComm.Singleton<MarketMissionGuideManager>.Instance.ShowMainMissionGuideButton(curMaintask.TaskKind))
					{
							btnGo.SetActive(true);
							btnGo_Gray.SetActive(false);
					}
					else
					{
							btnGo.SetActive(false);
							btnGo_Gray.SetActive(true);
					}
					lbProgress.text="0/1";
			}
	}		
		public void DooberReward(string item, int amount, int doorAmount = 1, int index = 0, System.Action reachCallback = null)
	{
			// With addInventory and grantImmediately both false, this method only creates and
			// configures the doober and credits nothing itself.
			GameObject doober = SVUIManager.Instance.CreateMyDoober(item, amount, new Vector3(0, 0, -2), 0, false, doorAmount, index);
			MyDoober dooberScript = doober.GetComponent<MyDoober>();
			dooberScript.pauseTime = 0.0f;
			dooberScript.enableDooberSize = true;
			dooberScript.addInventory = false;
			dooberScript.grantImmediately = false;
			dooberScript.ReachOutCallback = reachCallback;
		
			dooberScript.sysLanguage=LanguageMgr.Instance.CurLanguageType;
			dooberScript.inMarketHud=true;
	}
	
	void OnGuideClick()
	{
			// Kinds 2, 3, 4 and 9 pass the config found from taskName, kind 5 passes targetNum,
			// kinds 6 and 7 pass a building category, and the rest take no argument.
			switch(curMaintask.TaskKind)
			{
			case 0:
					
					LTComm.Singleton<MarketMissionGuideManager>.Instance.GuideMainMissionPrise();
					break;
			case 1:
					
					LTComm.Singleton<MarketMissionGuideManager>.Instance.GuideMainMissionMarketLevel();
					break;
			case 2:
					MarketGoodConf conf_58=MarketConfManager.instance.GetGoodDataById(System.Convert.ToInt32(curMaintask.taskName));
					LTComm.Singleton<MarketMissionGuideManager>.Instance.GuideMainMissionGoodsJinHuo(conf_58);
					break;
			case 3:
					MarketGoodConf conf_59=MarketConfManager.instance.GetGoodDataById(System.Convert.ToInt32(curMaintask.taskName));
					LTComm.Singleton<MarketMissionGuideManager>.Instance.GuideMainMissionGoodsShangJia(conf_59);
					break;
			case 4:
					MarketGoodConf conf_60=MarketConfManager.instance.GetGoodDataById(System.Convert.ToInt32(curMaintask.taskName));
					LTComm.Singleton<MarketMissionGuideManager>.Instance.GuideMainMissionGoodsUpGrade(conf_60);
					break;
			case 5:
				  
					LTComm.Singleton<MarketMissionGuideManager>.Instance.GuideMainMissionShelfUpGrade(curMaintask.targetNum);
					break;
			case 6:
				
					LTComm.Singleton<MarketMissionGuideManager>.Instance.GuideMainMissionJianZhu(MarketJzCategory.Shop);
					break;
			case 7:
				
					LTComm.Singleton<MarketMissionGuideManager>.Instance.GuideMainMissionJianZhu(MarketJzCategory.House);
					break;
			case 8:
					LTComm.Singleton<MarketMissionGuideManager>.Instance.GuideMainMissionStarNpc();
					break;
			case 9:
					MarketDecorateConf marketDecorate=MarketConfManager.instance.marketDecorates.Find(v=>v.id == System.Convert.ToInt32(curMaintask.taskName));
					LTComm.Singleton<MarketMissionGuideManager>.Instance.GuideMainMissionDecorate(marketDecorate);
					break;

				
			}
	}


	void updateNextMission()
	{
			// Refreshes the row from curMaintask and tweens it back in, the reverse of the
			// tween-out in onClickCollect.
			UpdateMsg(curMaintask);
                
			SVDialog.TweenIn(this.gameObject);
			
	}

	IEnumerator upDateNextMission()
	{
			yield return new WaitForSeconds(0.1f);
			// The parent rebuilds the row for the kind MarketMissionManager returns, which need
			// not be the kind just collected.
			int nextKind=	MarketMissionManager.instance.GetMainMissionToshow(curMaintask.TaskKind);

			parent.UpdateMainMissionItem(nextKind);
	}
}
