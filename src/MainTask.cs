/*
 * Holds one main-task row read from XML and decides whether its goal is met. Load copies the
 * node's attributes into fields and turns the reward string into MainTaskReward entries. ableEarn
 * branches on TaskKind and compares live game state against targetNum or the item named by
 * taskName. That state comes from MainTaskManager records, market config, shelves, shops, houses,
 * star NPCs and decorations.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LTComm;

public class MainTask
{
		/// <summary>
		/// Selects which check ableEarn and MainTaskItem.UpdateMsg apply; values 0 to 9 have a
		/// check, and ableEarn returns false for any other value.
		/// </summary>
		public int TaskKind;
		public int Taskid;
		public string name;
		/// <summary>
		/// For kinds 2, 3, 4, 6, 8 and 9 this holds a numeric id that is passed through
		/// Convert.ToInt32, so it must parse as an integer.
		/// </summary>
		public string taskName;
		public int targetNum;
		public string LanguageName;
		public List<MainTaskReward> maintaskReward=new List<MainTaskReward>();
		public string taskIcon=String.Empty;
		
		
		
		public static MainTask Load(XMLNode node)
		{
				MainTask itemConf = new MainTask();

				itemConf.taskIcon = node.GetValue("@taskIcon");
				itemConf.TaskKind =System.Convert.ToInt32(node.GetValue("@TaskKind")) ;
				itemConf.Taskid =System.Convert.ToInt32(node.GetValue("@Taskid")) ;
				itemConf.name = node.GetValue("@name");
				itemConf.taskName = node.GetValue("@taskName");
				itemConf.targetNum =  System.Convert.ToInt32(node.GetValue("@targetNum"));
				
				itemConf.LanguageName=node.GetValue("@LanguageName");
                // The reward string is entries separated by '|', each a name and an integer amount
                // separated by ','; for example "a,5|b,2" yields two rewards, (a,5) and (b,2).
                string[] rewards = node.GetValue("@taskReward").Split('|');
                var rewardlist=new List<MainTaskReward>();
				for (int i=0;i<rewards.Length;i++)
				{
						string[] rewarditem=rewards[i].Split(',');
						MainTaskReward reward=new MainTaskReward(rewarditem[0],System.Convert.ToInt32(rewarditem[1]));
						rewardlist.Add(reward);
				}
				itemConf.maintaskReward=rewardlist;
				return itemConf;
		}
		
		

		/// <summary>
		/// 检测某个任务是否可以领取
		/// </summary>

		public bool ableEarn()
		{
				// Each branch returns true as soon as its goal is met; every unmet branch falls
				// through to the final false.
				if(TaskKind==0)
				{
						
						if(targetNum<=MainTaskManager.instance.GetTaskLevelBykind(0))
						{
								return true;
								
						}
				}
				else if(TaskKind==1)
				{
						
						if(targetNum<=MainTaskManager.instance.GetTaskLevelBykind(1))
						{
								
								return true;
								
						}
				}
				else if(TaskKind==2)
				{//进货方面的主任务
						if(MainTaskManager.instance.getTaskGoodsJinhuo(System.Convert.ToInt32(taskName)))
						{
								return true;
								
						}
				}
				else if(TaskKind==3)
				{
						if(MainTaskManager.instance.getTaskGoodsShangjia(System.Convert.ToInt32(taskName)))
						{
								return true;
						}
				}
				else if(TaskKind==4)
				{
						MarketGoodConf conf_4=MarketConfManager.instance.GetGoodDataById(System.Convert.ToInt32(taskName));
						
						if(conf_4.level>=targetNum)
						{
								return true;
						}
				}
				else if(TaskKind==5)
				{
						bool isEarnFive_Inner=false;
						// Met when any single shelf reaches targetNum; shelf levels are not
						// summed.
						for (int i=0;i<SuperMarket.Instance.shelfList.Count;i++)
						{
								MarketShelf ms=SuperMarket.Instance.shelfList[i].GetComponent<MarketShelf>();
								if((int)ms.Level >= targetNum)
								{
										isEarnFive_Inner=true;
										break;
								}
						}
						if(isEarnFive_Inner)
						{
								return true;
						}
							
				}
				else if(TaskKind==6)
				{
						bool isEarnSix=false;
						// The shop is looked up by the id in taskName; if none matches, the task
						// stays unearned.
						MarketShopData shopConf=LTComm.Singleton<SuperMarketMgr>.Instance.shopDatas.Find(v=>v.id == System.Convert.ToInt32( taskName));
						if(shopConf!=null)
						{
								if(shopConf.curLevel >= targetNum)
								{
										isEarnSix=true;
								}
						}
						if(isEarnSix)
						{
								return true;
						}
				}
				else if(TaskKind==7)
				{
						bool isEarnSeven=false;
						for(int j=0;j<LTComm.Singleton<SuperMarketMgr>.Instance.houseDatas.Count;j++)
						{
								if(LTComm.Singleton<SuperMarketMgr>.Instance.houseDatas[j].level>=targetNum)
								{
										isEarnSeven=true;
										break;
								}
						}
						if(isEarnSeven)
						{
								return true;
						}
						
				}
			
				else if(TaskKind==8)
				{
						if(MarketStarNpcManager.instance.TaskgetNpcLevel(System.Convert.ToInt32(taskName))>=targetNum)
						{
								return true;
						}
				}
				else if(TaskKind==9)
				{
						MarketDecorateConf marketDecorate=MarketConfManager.instance.marketDecorates.Find(v=>v.id==System.Convert.ToInt32(taskName));
						
						if(marketDecorate!=null)
						{
								if(marketDecorate.DecorateAccount>=targetNum)
								{
										return true;
								}
						}
				
				}
				return false;
				
		}
		
		
}
