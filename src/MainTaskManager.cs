/*
 * Keeps the player's main-task progress and answers the checks made by MainTask and MainTaskItem.
 * Award levels and per-good flags live in mainTaskRecordDic, which the user-blob callbacks save
 * and restore. Earned flags and the current mission id per kind are kept as InventoryHelper flags
 * instead. When missions are open, Awake registers for saving and keeps the kind-0 level in step
 * with praise changes.
 */
using UnityEngine;
using System.Collections.Generic;


//主任务的管理类，记录数据，判断任务的情况
public class MainTaskManager : MonoBehaviour ,IUserBlobCallbacks2
{
		/// <summary>
		/// Set in Awake; the other scripts read it, so this component must have woken first.
		/// </summary>
		public static MainTaskManager instance;
		
		/// <summary>
		/// Keys are "MainTaskLevel"+kind, "getTaskGoodsJinhuo"+id and "getTaskGoodsShangjia"+id;
		/// values are levels or 0/1 flags.
		/// </summary>
		public Dictionary<string, int> mainTaskRecordDic = new Dictionary<string, int>();
	
		public void Awake()
		{
				instance = this;
				if (MarketConst.MissionOpen)
				{
					SVGameManager.Instance.RegisterComponentForUserBlob(this);

					MarketNotifications.MarketPraise += new MarketNotifications.MarketPraiseHandler(OnPraiseChange);

				}
				
		}
		
	public BlobSaveDictionary GetBlobDataToSave()
	{
				BlobSaveDictionary dic = new BlobSaveDictionary();
				BlobSaveDictionary phoneNumberDictionary = new BlobSaveDictionary();
				// An empty record still saves an empty sub-dictionary under the key.
				if(mainTaskRecordDic != null && mainTaskRecordDic.Count > 0) {
						foreach(KeyValuePair<string, int> custom in mainTaskRecordDic) {
								phoneNumberDictionary.Add(custom.Key, custom.Value);
						}
				}
				dic.Add("Farm_mainTaskRecordData", phoneNumberDictionary);
				return dic;
		}
	public void RestoreFromBlobData(Dictionary<string, object> dictionary)
	{
				if (dictionary == null)	{
						return;
				}
				Dictionary<string, object> phoneNumberDictionary = dictionary.GetDictionary("Farm_mainTaskRecordData");
				// Existing entries are cleared only when saved data is present, so a blob without
				// the key leaves current records as they are.
				if(phoneNumberDictionary != null) {
						mainTaskRecordDic.Clear();
						foreach(string key in phoneNumberDictionary.Keys) {
								mainTaskRecordDic.Add(key, phoneNumberDictionary.GetOrDefault(key, 0));
						}
				}
		}
		
		//根据任务大类和任务Id  判断任务
		public MainTask GetMissionById(int kind, int id)
		{
				
				// An id beyond the kind's highest Taskid is clamped to it; with a maximum of 20, a
				// request for 21 returns task 20.
				int maxLevelMissionId = MarketConfManager.instance.GetMainMissionMaxLevel(kind).Taskid;//最高等级的任务
				return MarketConfManager.instance.mainTaskList.Find(v => v.TaskKind == kind && v.Taskid == (id <= maxLevelMissionId  ?  id  : maxLevelMissionId));
		}

		//获取该任务目标等级
		public int GetTaskLevelBykind(int kind)
		{
				int num = 0;
			// A missing key is inserted with 0, so even reads add entries that the next save
			// writes out.
			if(mainTaskRecordDic.TryGetValue("MainTaskLevel"+kind, out num))
				{

						return num;
				}
				else
				{
						mainTaskRecordDic.Add("MainTaskLevel"+kind,0);
						return 0;
				}

		}
		//设置该任务目标等级，手动加码
		public void SetTaskLevelBykind(int kind,int level)
		{
				int num = 0;
				if(mainTaskRecordDic.TryGetValue("MainTaskLevel"+kind, out num))
				{
						mainTaskRecordDic["MainTaskLevel"+kind]=level;
				}
				else
				{
						mainTaskRecordDic.Add("MainTaskLevel"+kind,level);
				}

		}
	
///任务领取/记录
	public bool GetMainMissionsEarn(int missionKind, int missionId)
	{
			bool b = false;
			// Kind and id are joined without a separator, so kind 1 and id 23 give
			// "MainMission123"; only a stored 1 counts as earned.
			if(InventoryHelper.GetFlag("MainMission" + missionKind + missionId).Equals(1)) {
					b = true;
			}
			return b;
	}
		
	public void SetMainMissionsEarn(int missionKind, int missionId, bool isEarn = true)
	{
				InventoryHelper.SetFlag("MainMission" + missionKind + missionId, isEarn == true ? 1 : 0);
	}
///任务领取/记录---End
	public bool getTaskGoodsJinhuo(int id)
	{
		int num = 0;
			if(mainTaskRecordDic.TryGetValue("getTaskGoodsJinhuo"+id, out num))
				{
			// Only a stored 1 means done; the setter stores any value it is given.
			return num.Equals(1);
				}
				else
				{
						mainTaskRecordDic.Add("getTaskGoodsJinhuo"+id,0);
						return false;
				}
	}
	public void setTaskGoodsJinhuo(int id,int value)
	{
		int num = 0;
			if(mainTaskRecordDic.TryGetValue("getTaskGoodsJinhuo"+id, out num))
				{
			mainTaskRecordDic["getTaskGoodsJinhuo"+id]=value;
				}
				else
				{
						mainTaskRecordDic.Add("getTaskGoodsJinhuo"+id,value);
				}
	}
		public bool getTaskGoodsShangjia(int id)
		{
				int num = 0;
				if(mainTaskRecordDic.TryGetValue("getTaskGoodsShangjia"+id, out num))
				{
						return num.Equals(1);
				}
				else
				{
						mainTaskRecordDic.Add("getTaskGoodsShangjia"+id,0);
						return false;
				}
		}
		public void setTaskGoodsShangjia(int id,int value)
		{
				int num = 0;
				if(mainTaskRecordDic.TryGetValue("getTaskGoodsShangjia"+id, out num))
				{
						mainTaskRecordDic["getTaskGoodsShangjia"+id]=value;
				}
				else
				{
						mainTaskRecordDic.Add("getTaskGoodsShangjia"+id,value);
				}
		}


		
		void OnPraiseChange(int value)
		{
				// The argument is ignored; the praise level is recomputed from SuperMarketMgr's
				// mPrise and stored as the kind-0 level.
				int curLevel = MarketConfManager.instance.GetPriseLevel(LTComm.Singleton<SuperMarketMgr>.Instance.mPrise);
				SetTaskLevelBykind (0, curLevel);
		}


	
		public int GetCurMainMissionIdByKind(int kind)
		{
				int mainMissionId = InventoryHelper.GetFlag("CurMainMissionId_" + kind);	
				return mainMissionId;
		}

		public void SetCurMainMissionIdByKind(int kind, int id)
		{
				MainTask task = MarketConfManager.instance.GetMainMissionMaxLevel(kind);
				// Nothing is stored when the kind has no max-level task; otherwise id is clamped
				// to that task's Taskid.
				if(task != null)
				InventoryHelper.SetFlag("CurMainMissionId_" + kind, id <= task.Taskid ? id : task.Taskid);
		}

		public MainTask GetCurMainTaskByKind(int kind)
		{
				MainTask curTask=null;
				int mainMissionId = GetCurMainMissionIdByKind(kind);
				curTask = MarketConfManager.instance.GetMainMission(kind, mainMissionId);
				return curTask;
		}
		void OnDestroy()	
		{
				if (MarketConst.MissionOpen)
				{
					// Removing a new delegate for the same method detaches the one added in Awake,
					// since delegates compare by target and method.
					MarketNotifications.MarketPraise -= new MarketNotifications.MarketPraiseHandler(OnPraiseChange);

				}
		}
}
