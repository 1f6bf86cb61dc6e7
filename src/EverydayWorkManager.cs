/*
 * Tracks daily task progress for the current day and persists it through the user blob. Game
 * events such as orders, mining and friend visits call RaiseWorkTaskDone. That call adds points up
 * to each task's daily cap, opens reward tiers, requests a save and raises OnWorkItemDoneEvent.
 * The taskData getter rebuilds empty progress whenever the stored date differs from the server
 * date, so any read can roll the day over. Each reward tier's state is -1 when not reached, 0 when
 * reached but unclaimed, and 1 when claimed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RalmeBex;

public class EverydayWorkManager : MonoBehaviour, IUserBlobCallbacks2
{
    public static EverydayWorkManager instance;
    
    EverydayWorkData _taskData;

    /// <summary>
    /// A live view of the config manager's dictionary, so EverydayWorkConfigManager must have
    /// loaded first.
    /// </summary>
    public Dictionary<int, EverydayWorkItem> configData
    {
        get { return EverydayWorkConfigManager.instance.workConfig; }

    }


    public event Action<EverydayWorkType> OnWorkItemDoneEvent;
    public event Action<int> OnWorkRewardGetEvent;

    #region getter
    public void Awake()
    {
        instance = this;
        SVGameManager.Instance.RegisterComponentForUserBlob(this);

        SVEngineNotifications.FastFinish += FastFinishCallback;
        MerchantOfferCell.OnMerchantItemSold += MerchantOfferCell_OnMerchantItemSold;
        NeighborVisitManager.OnVisitFriend += OnPlayerVisitHome;
    }

    public int getTaskDoneTimes(int id)
    {
        // Indexes by id directly, so an id outside 1 to 24 throws KeyNotFoundException.
        return taskData.tasks[id];
    }
    public int getPoint()
    {
        return taskData.point;
    }
    public float getNormalizedPoint()
    {
        // Example: 60 points with a top threshold of 100 gives 0.6.
        return taskData.point * 1f / EverydayWorkConfigManager.instance.workRewardMaxPoint;
    }
    #endregion

    #region operation

    public void RaiseWorkTaskDone(EverydayWorkType workType)
    {
        LtLog.Info("每日任务__"+workType);
        // Task types missing from the config are logged and ignored without touching progress.
        if (!configData.ContainsKey((int)workType))
        {
            LtLog.Info("ID:" + (int)workType + "的" + workType + "任务没有在配置表配置!");
            return;
        }
        // Progress stops at the configured times; with times 3 and point 5, the third call brings
        // the count to 3 and points to 15, and a fourth call changes nothing.
        if (taskData.tasks[(int)workType] < configData[(int)workType].times)
        {
            taskData.point += configData[(int)workType].point;
            LtLog.Info("活跃__" + taskData.point);
            taskData.tasks[(int)workType]++;

            foreach (KeyValuePair<int,EverydayWorkReward> item in EverydayWorkConfigManager.instance.workReward)
            {          
                // Only tiers still at -1 move to 0, so claimed tiers are not reopened.
                if (taskData.point >= item.Value.needPoint && _taskData.tasksRwdGet[item.Value.id] == -1) {
                    _taskData.tasksRwdGet[item.Value.id] = 0;
                }
            }

            // A save is requested only when progress actually changed.
            SVGameManager.RequestSaveUserBlob();

            if (OnWorkItemDoneEvent != null)
                OnWorkItemDoneEvent(workType);

        }

    }

    public int GetRewardAbleEarns() {
        EverydayWorkReward reward = null;
        int count = 0;
        // Checks reward ids 1 to 6 only, counting a tier whose threshold is reached and which is
        // not yet claimed.
        for (int i = 1; i <= 6; i++)
        {
            if (EverydayWorkConfigManager.instance.workReward.ContainsKey(i))
            {
                reward = EverydayWorkConfigManager.instance.workReward[i];
                if (reward.needPoint <= getPoint())
                {
                    if (!isWorkRewardGet(reward.id))
                        count++;
                }
            }
        }

        return count;
    }

    public void SetWrokRewardGet(int id)
    {
        // Marks the tier claimed; isWorkRewardGet then returns true and isCanRewardGet stops
        // counting it.
        taskData.tasksRwdGet[id] = 1;

        if (OnWorkRewardGetEvent != null) OnWorkRewardGetEvent(id);
    }
    public bool isWorkRewardGet(int id)
    {
        return taskData.tasksRwdGet[id] > 0;
    }

       public void OnVisitNeighborHome(string uid)
    {
        // visitList is rebuilt each day, so each friend credits the 好友 task at most once per day.
        if (taskData.visitList.Contains(uid))
            return;
        taskData.visitList.Add(uid);
        RaiseWorkTaskDone(EverydayWorkType.好友);
    }


    public class EverydayWorkData
    {
        public DateTime data;
        public int point;
        public Dictionary<int, int> tasks = new Dictionary<int, int>();
        public Dictionary<int, int> tasksRwdGet = new Dictionary<int, int>();        
        public List<string> visitList = new List<string>();
    }
    public enum EverydayWorkType
    {
       
        种植 = 1,
        饲养 = 2,
        生产 = 3,
        好友 = 4,
        钓鱼 = 5,
        挖矿 = 6,
        订单 = 7,
        超市上货 = 8,
        飞机订单 = 9,
        分享 = 10,
        牧场 = 11,
        套牛 = 12,
        家族任务= 13,
        超级寻宝家 = 14,
        摊位大亨 = 15,
        好友成群 = 16,
            登录游戏 = 17,
            设置热卖 = 18,
            超市双十一 = 19,
            明星任务 = 20,
            清理垃圾=21,
            货架升级=22,
            技能升级=23,
            排行榜=24,
        End=25,

    }


    #endregion



    #region Runtime


    public EverydayWorkData taskData
    {
        get
        {
            // No data yet, or a new server day, discards all progress and starts fresh.
            if (_taskData == null ||_taskData.data.Date != SVTime.getServerTime().Date)
            {
              
                _taskData = new EverydayWorkData();
                _taskData.data = SVTime.getServerTime().Date;
                _taskData.tasks = new Dictionary<int, int>();               
                _taskData.tasksRwdGet = new Dictionary<int, int>();               
                _taskData.visitList = new List<string>();
                // Fills task ids 1 to 24, since End itself is excluded.
                for (int i = 1; i < ((int)EverydayWorkType.End); i++)
                {
                    _taskData.tasks.Add(i, 0);
                }
                foreach (KeyValuePair<int,EverydayWorkReward> item in EverydayWorkConfigManager.instance.workReward)
                {                    
                    _taskData.tasksRwdGet.Add(item.Value.id, -1);                  
                }
                // _taskData is already dated today here, so recheckReward's use of taskData does
                // not rebuild it again; with zero points, only tiers needing 0 open.
                recheckReward();
      
            }
            return _taskData;
        }
    }

    public BlobSaveDictionary GetBlobDataToSave()
    {

        if (taskData == null) {
            return null;
        }
        

        var unsavedChanges = new BlobSaveDictionary();
        unsavedChanges.Add("data", taskData.data.ToString());
        unsavedChanges.Add("point", taskData.point.ToString());
        for (int i = 1; i < ((int)EverydayWorkType.End); i++)
        {
            // Keys run from task1 to task24, and each must exist in tasks, which the getter
            // provides.
            unsavedChanges.Add("task" + i, taskData.tasks[i]);
        }

        foreach (KeyValuePair<int, EverydayWorkReward> item in EverydayWorkConfigManager.instance.workReward)
        {            
            unsavedChanges.Add("taskRwdGet" + item.Value.id, taskData.tasksRwdGet[item.Value.id]);            
        }

        BlobSaveList typeList = new BlobSaveList();
        // A null visit list is replaced with an empty one before it is copied.
        if (taskData.visitList == null)
        {
            taskData.visitList = new List<string>();
        }
        foreach (var item in taskData.visitList)
        {
            typeList.Add(item);
        }
        unsavedChanges.Add("visitNeigborHomeList", typeList);
        return unsavedChanges;
    }

    public void RestoreFromBlobData(Dictionary<string, object> dictionary)
    {
        if (dictionary == null)
            return;

        // This only creates the object; the loops below fill the tasks and reward dictionaries.
        if (_taskData == null)
        {
            _taskData = new EverydayWorkData();
        }

        // The date round-trips through DateTime.ToString and DateTime.Parse, and a missing value
        // falls back to SVTime.Epoch.
        _taskData.data = DateTime.Parse(dictionary.GetOrDefault("data", SVTime.Epoch.ToString()));
        _taskData.point = dictionary.GetOrDefault("point", 0);
        for (int i = 1; i < ((int)EverydayWorkType.End); i++)
        {
            _taskData.tasks[i] = dictionary.GetOrDefault("task" + i, 0);
        }    
        foreach (KeyValuePair<int, EverydayWorkReward> item in EverydayWorkConfigManager.instance.workReward)
        {            
           // Tiers absent from the saved data are restored as -1.
           _taskData.tasksRwdGet[item.Value.id] = dictionary.GetOrDefault("taskRwdGet" + item.Value.id, -1);           
        }
        List<string> list = dictionary.GetList<string>("visitNeigborHomeList");
        _taskData.visitList = list;

        // recheckReward reads taskData, so a save from an earlier day is discarded here and
        // replaced with fresh data for today.
        recheckReward();
    }

    void recheckReward()
    {

        foreach (KeyValuePair<int, EverydayWorkReward> item in EverydayWorkConfigManager.instance.workReward)
        {
            if (taskData.point >= item.Value.needPoint && _taskData.tasksRwdGet[item.Value.id] == -1)
            {
                _taskData.tasksRwdGet[item.Value.id] = 0;

                // The event is raised with the tier id cast to EverydayWorkType, which is not
                // necessarily a task that was done.
                if (OnWorkItemDoneEvent != null)
                    OnWorkItemDoneEvent((EverydayWorkType)item.Value.id);
            }
        }

    }

    public void ClearData()
    {
        // The next taskData access builds fresh progress for today.
        _taskData = null;
    }

    #endregion

    void MerchantOfferCell_OnMerchantItemSold(ProtoMerchantOffer offerData, string merchantName, string itemId, string itemRequirement)

    {
        if (merchantName == "OrderBoard_01")
            RaiseWorkTaskDone(EverydayWorkType.订单);
    }
    
    void FastFinishCallback(string itemId, string finishCurrency)
    {
        // Only the Mine_01 item finished with the farmscene currency counts as mining.
        if(itemId == "Mine_01" && finishCurrency == "farmscene")
            RaiseWorkTaskDone(EverydayWorkType.挖矿);
    }
    
    void OnPlayerVisitHome(string playerId)
    {
        // The visited friend comes from NeighborVisitManager.curFriendInfo, and nothing is
        // credited when it is null.
        FriendInfo friendInfo = NeighborVisitManager.curFriendInfo;
        if (friendInfo != null)
        {
            OnVisitNeighborHome(friendInfo.Uid.ToString());
        }
        
    }
    
    public bool isCanRewardGet()
    {
        Dictionary<int, int> tasksRwdGet = taskData.tasksRwdGet;
        foreach (var item in tasksRwdGet)
        {
            // Reading taskData may roll the day over first, after which no tier is at 0 unless it
            // needs no points.
            if (item.Value == 0) {
                return true;
            }
        }
        return false;
    }


    public static void ShowDialog()
    {
        SVUIManager.Instance.OpenDialog(Resources.Load<SVDialog>("uiprefabfolder/EverydayWork"));
    }

}
