/*
 * Runs the star NPC buyer feature. It keeps a static record of each star NPC's unlock, level and
 * xp, builds rounds of NPC tasks from the market config, spawns a buyer for the next due task, and
 * saves and restores all of this through the user blob. Update runs UpdateLogic only after Awake
 * has registered the blob callbacks, the load-complete event has set isInit, and the loading
 * screen has closed. A round ends when no unlocked task is still below state 20; a server-time
 * cooldown then starts, and toNextTask builds the next round when it expires. The static fan
 * helpers spawn fan NPCs around the current star buyer, place them and make them talk.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MarketStarNpcManager : MonoBehaviour, IUserBlobCallbacks2
{
    public static MarketStarNpcManager instance;
    private bool isInit;
    /// <summary>
    /// index holds the chosen config entry's index, or -1 when no round is built; taskList has one
    /// item per NPC id in that round.
    /// </summary>
    public MarketStarNpcTask taskList = new MarketStarNpcTask();
    /// <summary>
    /// Set when a buyer is spawned and left true until ResetRuning is called. While it is true,
    /// UpdateLogic neither spawns a buyer nor starts a cooldown.
    /// </summary>
    private bool curRuning = false;
    private MarketSoldUnit itemForFallback;


    private string npcBuyerPath = "Prefabs/Npc/MarketStarNpcBuyer";

    #region toaster
    public event System.Action OnStarNpcTaskReset;
    public event System.Action OnStarNpcTaskTrigger;
    #endregion 

    /// <summary>
    /// Reads only coolDown2Time, so it stays true after the deadline passes, until UpdateLogic next
    /// runs and clears it.
    /// </summary>
    public static bool isCoolingDown
    {
        get
        {
            return coolDown2Time != 0;
        }
    }

    public static bool isStarNpcInMarket = false;
    /// <summary>
    /// Static, so the records are shared by every instance and outlive a single manager;
    /// RestoreFromBlobData clears and refills it.
    /// </summary>
    private static Dictionary<int, MarketStarNpcData> npcRecord = new Dictionary<int, MarketStarNpcData>();

    public static Dictionary<int, MarketStarNpcData> NpcRecord
    {
        get
        {
            return npcRecord;
        }
    }

    #region game manager
    public void Awake()
    {
        instance = this;
        // Registers for the blob save and restore calls; the load event sets isInit, which gates
        // both Update and FixedUpdate.
        SVGameManager.Instance.RegisterComponentForUserBlob(this);
        SVEntityChunkManager.LoadAddedEntitiesComplete += allEntityLoaded;
    }


    /// <summary>
    /// Server Unix time after which the next round may be built; 0 means no cooldown. It is saved
    /// under the key taskListCreateionT.
    /// </summary>
    public static long coolDown2Time = 0;
    private void allEntityLoaded()
    {
        isInit = true;
    }

    public void Update()
    {
        if (!isInit || !LoadingScreenController.loadingClosed) return;

        // Any exception from UpdateLogic is caught and dropped, so later frames still run it.
        try
        {
            UpdateLogic();
        }
        catch (Exception)
        {

        }
    }

    public void FixedUpdate()
    {
        if (!isInit || !LoadingScreenController.loadingClosed) return;
        // Passes the fixed step to every task, whatever the cooldown or running state is.
        foreach (MarketStarNpcTaskItem task in taskList.taskList)
        {
            task.OnApplicationFixedUpdate(Time.fixedDeltaTime);
        }
    }

    #endregion 

    #region npc task List manager

    /// <summary>
    /// Returns the level plus one for a known NPC, so a recorded level-0 NPC gives 1; an unknown id
    /// gives 0.
    /// </summary>
    public int TaskgetNpcLevel(int id)
    {
        if (npcRecord.ContainsKey(id))
        {
            return npcRecord[id].level+1;
        }
        return 0;
    }

    #region starNpcTasks manager
    /// <summary>
    /// Clearing this lets UpdateLogic spawn the next due task or start the cooldown.
    /// </summary>
    public void ResetRuning()
    {
        curRuning = false;
    }

    private void UpdateLogic()
    {
        // Returns while IsFunctionUnlocked is true, that is while the price level is below 3 or
        // the StarNpc quest is not in its Reward state.
        if (IsFunctionUnlocked()) return;

        // If no round is built, one is built here; if no config entry has an unlocked NPC, nothing
        // runs this frame.
        if (taskList.index == -1) { if (!toNextTask()) return; }

        if (!curRuning)
        {
            if (coolDown2Time != 0) {
                // The deadline second itself still waits: with a deadline of 1060, server time
                // 1060 gives 0 and returns, while 1061 goes on. The next round is then built. If
                // that fails, index is -1 and the scan below is skipped.
                if (SVTime.ServerTimeUnix() - coolDown2Time <= 0)
                {
                    return;
                }
                coolDown2Time = 0;
                toNextTask();
            }
            bool enableTask = true;
            if (taskList.index != -1)
            {
                //清除超时任务
                foreach (MarketStarNpcTaskItem task in taskList.taskList)
                {
                    // Unlocked tasks in states 10 to 19 become DoneFail before any buyer is
                    // spawned.
                    if (task.isUnlocked && (int)task.TaskState >= 10 && (int)task.TaskState < 20)
                    {
                        task.TaskState = StarNpcTaskState.DoneFail;
                    }
                }
                MarketStarNpcBuyer script = null;

                // enableTask stays true only if no task is paused and no unlocked task is below
                // state 20. The first task that spawns a buyer returns at once, so at most one
                // buyer is spawned per frame.
                foreach (MarketStarNpcTaskItem task in taskList.taskList)
                {
                    if (task.pause)
                    {
                        enableTask = false;
                        continue;
                    }


                    // The state is set to Running before setup, so StartLogic receives Running.
                    // Only this path raises OnStarNpcTaskTrigger.
                    if (task.isUnlocked && task.TaskState == StarNpcTaskState.PreRuning)
                    {
                        enableTask = false;
                        curRuning = true;
                        task.TaskState = StarNpcTaskState.Running;

                        
                        script = SuperMarket.Instance.GenNpc<MarketStarNpcBuyer>(Resources.Load<GameObject>(npcBuyerPath));
                        script.Setup(task);
                        script.StartLogic(task.TaskState);
                        if (OnStarNpcTaskTrigger != null) OnStarNpcTaskTrigger();
                        MarketHud.Instance.ShowStarNpcIncomming(task);

                        return;
                    }

                    // Unlocked tasks in states 2 to 9 get a Running buyer. If the
                    // QST_FTUE_SuperMarket_StarNpc_1 quest is completed, they are marked DoneFail
                    // instead and the scan goes on.
                    if (task.isUnlocked && (int)task.TaskState > 1 && (int)task.TaskState < 10)
                    {
                        if (SVQuestManager.isQuestCompleted("QST_FTUE_SuperMarket_StarNpc_1"))
                        {
                            task.TaskState = StarNpcTaskState.DoneFail;
                            continue;

                        }

                        enableTask = false;
                        curRuning = true;
                        task.TaskState = StarNpcTaskState.Running;

                        script = SuperMarket.Instance.GenNpc<MarketStarNpcBuyer>(Resources.Load<GameObject>(npcBuyerPath));
                        script.Setup(task);
                        script.StartLogic(task.TaskState);
                        MarketHud.Instance.ShowStarNpcIncomming(task);

                        return;
                    }

                    // Any other unlocked task below 20, such as one in state 0 or 1, keeps the
                    // round open.
                    if (task.isUnlocked && (int)task.TaskState < 20)
                    {
                        enableTask = false;
                    }
                }

                //生成下个任务的cd
                if (enableTask)
                {
                    // For example, server time 1000 with npcTaskListDelay 60 gives a deadline of
                    // 1060.
                    coolDown2Time = SVTime.ServerTimeUnix() + GlobalConfigSingleton.config.npcTaskListDelay;
                }
            } 
        }
    }


    /// <summary>
    /// True means the feature is not yet available: the price level is under 3, or the StarNpc
    /// quest state is not Reward.
    /// </summary>
    private static bool IsFunctionUnlocked()
    {
        return LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel < 3 || !SVQuestManager.Instance.GetQuest("QST_FTUE_SuperMarket_StarNpc").runtimeState.Equals(ProtoQuestState.Reward);
    }

    #endregion

    #region  make npc tasklist
    public MarketStarNpcTask getTaskList()
    {
        return taskList;
    }

    //取得下一个配表index，和配表ID下的星星客任务列表generate成MarketStarNpcTaskItem的列表
    private bool toNextTask()
    {
        // The old index is clamped to at least -1 and the round is emptied first, so a failed
        // search leaves index -1 and an empty list.
        int targetIndex = Math.Max(-1, taskList.index);
        taskList.index = -1;
        taskList.taskList = new List<MarketStarNpcTaskItem>();
        List<MarketStarNpcTaskConfig> conf = MarketConfManager.instance.marketStarNpcTasks;

        MarketStarNpcTaskConfig item = null;
        // Searches from the entry after the old index, then wraps from 0 up to the old index. With
        // 4 entries and old index 2 the order is 3, 0, 1, 2, so the same entry is chosen again
        // only if no other is valid.
        for (var i = targetIndex + 1; i < conf.Count; i++)
        {
            if (isTaskListValid(conf[i]))
            {
                item = conf[i];
                break;
            }
        }
        if (item == null)
        {
            for (var i = 0; i <= targetIndex; i++)
            {
                if (isTaskListValid(conf[i]))
                {
                    item = conf[i];
                    break;
                }
            }
        }
        if (item == null) return false;
        // Stores the entry's own index field, which the next call uses as a position in conf.
        taskList.index = item.index;
        foreach (int id in item.npcIdList)
            taskList.taskList.Add(new MarketStarNpcTaskItem(id));

        // Raised only when a new round has been built.
        if (OnStarNpcTaskReset != null) OnStarNpcTaskReset();
        return true;
    }

    /// <summary>
    /// Valid when at least one listed NPC is unlocked; an empty id list is never valid.
    /// </summary>
    private bool isTaskListValid(MarketStarNpcTaskConfig item)
    {
        List<int> idlist = item.npcIdList;
        foreach (int id in idlist)
        {
            if (isNpcUnlocked(id)) return true;
        }
        return false;
    }
    #endregion 

    #endregion 

    #region starNpcRecord manager

    public bool isNpcUnlocked(int id)
    {
        if (npcRecord.ContainsKey(id))
        {
            return npcRecord[id].unlock;
        }
        return false;
    }
    public int getNpcLevel(int id)
    {
        if (npcRecord.ContainsKey(id))
        {
            return npcRecord[id].level;
        }
        return 0;
    }
    public int getNpcXp(int id)
    {
        if (npcRecord.ContainsKey(id))
        {
            return npcRecord[id].xp;
        }
        return 0;
    }

    public static event System.Action OnNpcUnlockedEvent;
    /// <summary>
    /// Creates the record if it is missing and marks it unlocked. The toaster and
    /// OnNpcUnlockedEvent fire on every call, even for an NPC that is already unlocked.
    /// </summary>
    public void setNpcUnlock(int id)
    {
        if (!npcRecord.ContainsKey(id))
        {
            npcRecord.Add(id, new MarketStarNpcData(id));
        }
        npcRecord[id].unlock = true;
        MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("starNpcUnlock"), 1.5f, false);

        if (OnNpcUnlockedEvent != null) OnNpcUnlockedEvent();
    }

    public static event System.Action OnNpcUpgradeEvent;
    //更新npc的lv，返回更新后的等级
    public int updateNpcLevel(int id)
    {
        if (!npcRecord.ContainsKey(id))
        {
            npcRecord.Add(id, new MarketStarNpcData(id));
            npcRecord[id].unlock = true;
        }

        MarketStarNpcConf curNpcConf = MarketConfManager.instance.marketStarNpcs[id];
        int maxLv = curNpcConf.maxLv;
        if (npcRecord[id].level < maxLv)
        {
            npcRecord[id].xp += curNpcConf.upgradeGiveXpValue;
            if (npcRecord[id].xp >= curNpcConf.upgradeNeedXpValue)
            {
                npcRecord[id].xp -= curNpcConf.upgradeNeedXpValue;
                npcRecord[id].level += 1;
                MarketHud.Instance.ShowStarNpcRelation(curNpcConf);

            }
            MarketTools.ShowMarketToaster(string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("starNpcUpgrade"), curNpcConf.name), 1.5f, false);

            if (OnNpcUpgradeEvent != null) OnNpcUpgradeEvent();
        }

        return npcRecord[id].level;
    }
    #endregion

    #region data load and save

    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary data = new BlobSaveDictionary();
        // These keys must match the ones read back in RestoreFromBlobData.
        data.Add("taskListIndex", taskList.index);
        data.Add("taskListCreateionT", coolDown2Time);

        BlobSaveList taskItems = new BlobSaveList();
        foreach (MarketStarNpcTaskItem task in taskList.taskList)
        {
            taskItems.Add(task.toBlobSaveDic());
        }

        data.Add("MarketStarNpcTaskItem", taskItems);

        //start npc record 存储
        BlobSaveDictionary npcRecords = new BlobSaveDictionary();
        foreach (KeyValuePair<int, MarketStarNpcData> npcItem in npcRecord)
        {
            BlobSaveDictionary npcItemdata = new BlobSaveDictionary();
            npcItemdata.Add("id", npcItem.Value.id);
            npcItemdata.Add("level", npcItem.Value.level);
            npcItemdata.Add("xp", npcItem.Value.xp);
            npcItemdata.Add("unlock", npcItem.Value.unlock);
            // Each record is keyed by its id as text, but restore rebuilds it from the stored id
            // field, not from this key.
            npcRecords.Add(npcItem.Key.ToString(), npcItemdata);
        }

        data.Add("npcRecord", npcRecords);

        return data;
    }

    public void RestoreFromBlobData(Dictionary<string, object> membersAndValues)
    {
        // Missing keys fall back to no round (-1) and no cooldown (0). The task list is rebuilt
        // from the saved items and left empty when none were saved.
        taskList.index = membersAndValues.GetOrDefault("taskListIndex", -1);
        coolDown2Time = membersAndValues.GetOrDefault("taskListCreateionT", 0L);
        var taskRecords = membersAndValues.GetList("MarketStarNpcTaskItem");
        taskList.taskList = new List<MarketStarNpcTaskItem>();
        if (taskRecords != null)
        {
            foreach (var record in taskRecords)
            {
                taskList.taskList.Add(new MarketStarNpcTaskItem(record));
            }
        }

        //star npc record 读取
        npcRecord.Clear();
        // The static records have just been cleared, so NPCs missing from the blob are dropped.
        // Each value is cast to a string-keyed dictionary and read with defaults; Add throws if
        // two entries hold the same id.
        var npcsRecord = membersAndValues.GetDictionary("npcRecord");
        foreach (var npcItemRecord in npcsRecord)
        {
            var npcRecordData = (Dictionary<string, object>)npcItemRecord.Value;
            MarketStarNpcData newNpcRecord = new MarketStarNpcData(npcRecordData.GetOrDefault("id", 0));
            newNpcRecord.level = npcRecordData.GetOrDefault("level", 0);
            newNpcRecord.xp = npcRecordData.GetOrDefault("xp", 0);
            newNpcRecord.unlock = npcRecordData.GetOrDefault("unlock", false);
            npcRecord.Add(newNpcRecord.id, newNpcRecord);
        }
    }

    #endregion

    #region helper
    /// <summary>
    /// Splits on commas and converts each part, so "3,5,8" gives [3, 5, 8]. An empty string still
    /// yields one empty part, which Convert.ToInt32 rejects with a FormatException.
    /// </summary>
    public static int[] getIntArrayByString(string s)
    {
        string[] sArray = s.Split(',');
        int[] i = new int[sArray.Length];

        for (int j = 0; j < sArray.Length; j++)
        {
            i[j] = Convert.ToInt32(sArray[j]);
        }

        return i;
    }
    /// <summary>
    /// Parses with the invariant culture, so "1.5,2" reads as 1.5 and 2 whatever the device locale.
    /// </summary>
    public static float[] getFloatArrayByString(string s)
    {
        string[] sArray = s.Split(',');
        float[] i = new float[sArray.Length];

        for (int j = 0; j < sArray.Length; j++)
        {
            i[j] = Convert.ToSingle(sArray[j], System.Globalization.CultureInfo.InvariantCulture);
        }

        return i;
    }
    /// <summary>
    /// Parses the same way as getIntArrayByString, but returns a List.
    /// </summary>
    public static List<int> getIntListByString(string s)
    {
        string[] sArray = s.Split(',');
        List<int> i = new List<int>();

        for (int j = 0; j < sArray.Length; j++)
        {
            i.Add(Convert.ToInt32(sArray[j]));
        }

        return i;
    }
    #endregion

    #region npc fallback use
    public void FallbackStarBuy(MarketSoldUnit item)
    {
        itemForFallback = item;
    }
    #endregion

    #region npc fans
    /// <summary>
    /// The spawned fans, shared by all the static fan helpers below.
    /// </summary>
    private static List<MarketStarNpcFans> StarNpcs = new List<MarketStarNpcFans>();
    public static string FansNpcPath = "Prefabs/Npc/MarketStarNpcFan";
    public List<MarketStarNpcFans> GetStarNpcs()
    {
        return StarNpcs;
    }
    /// <summary>
    /// The fan count comes from the current MarketStarNpcBuyer instance's config, so a buyer must
    /// exist. New fans are appended to StarNpcs, which is not cleared here.
    /// </summary>
    public static void CreateStarNpcFans()
    {
        int fansCount = MarketStarNpcBuyer.instance.getNpcConfig().starFanCount;
        MarketStarNpcFans.ResetIndex(fansCount);
        for (var i = 0; i < fansCount; i++)
        {
            StarNpcs.Add(SuperMarket.Instance.GenNpc<MarketStarNpcFans>(Resources.Load<GameObject>(FansNpcPath)));
        }
    }
    /// <summary>
    /// Both timers start at 0, so the first call makes both groups talk; after that each timer is
    /// reset from interval, built from 1 and 3.
    /// </summary>
    private static RangeFloat interval = new RangeFloat(1f, 3f);
    private static float talk1t = 0;
    private static float talk2t = 0;
    /// <summary>
    /// Runs two independent countdowns, one for fans with welcomePath 0 and one for welcomePath 1.
    /// Each picks one fan of its group when it runs out.
    /// </summary>
    public static void UpdateFanTalkTip()
    {
        talk1t -= Time.deltaTime;
        if (talk1t <= 0)
        {
            talk1t = interval.getRandom();
            randomTalk(0);
        }
        talk2t -= Time.deltaTime;
        if (talk2t <= 0)
        {
            talk2t = interval.getRandom();
            randomTalk(1);
        }
    }

    /// <summary>
    /// Null fans are skipped. ShowBubble must run before the replace, because the text it sets is
    /// where XXX is swapped for the star's name.
    /// </summary>
    private static void randomTalk(int i)
    {
        List<MarketStarNpcFans> list = new List<MarketStarNpcFans>();
        foreach (var e in StarNpcs)
        {
            if (e != null && e.welcomePath == i)
            {
                list.Add(e);
            }
        }
        if (list.Count == 0)
        {
            return;
        }
        int index = UnityEngine.Random.Range(0, list.Count);
        list[index].ShowBubble(NpcBubbleType.Buyer, NpcBubbleKey.FansWelcome, true, string.Empty, false);
        list[index].Bubble.desc.text = list[index].Bubble.desc.text.Replace("XXX", list[index].curStar.getNpcConfig().name);
    }

    /// <summary>
    /// Gives each fan a different slot from 0 to count-1 in random order. With three fans, the
    /// first may draw 2 from [0,1,2], the next 0 from [0,1], and the last gets 1.
    /// </summary>
    public static void ResetFansTarget(Vector3 direction)
    {
        int length = StarNpcs.Count;
        List<int> list = new List<int>();
        for (var i = 0; i < length; i++)
        {
            list.Add(i);
        }

        foreach (var e in StarNpcs)
        {
            var index = UnityEngine.Random.Range(0, list.Count);
            e.resetMoveOffsetValue(direction, list[index]);
            list.RemoveAt(index);
        }
    }


    private const int FanBubbleCount = 5;
    /// <summary>
    /// Fans already showing a click bubble count toward FanBubbleCount, and the other fans in the
    /// market are candidates. With 2 showing and 4 candidates, 3 are picked at random without
    /// repeats, bringing the total to 5.
    /// </summary>
    public static void UpdateFanClickBubble()
    {
        int count = 0;
        List<MarketStarNpcFans> list = new List<MarketStarNpcFans>();
        foreach (var npc in StarNpcs)
        {
            if (npc.isOnClickBubble)
            {
                count++;
                continue;
            }
            if (npc.isNpcInMarket)
            {
                list.Add(npc);
            }
        }

        for (; count < FanBubbleCount && list.Count > 0; count++)
        {
            var index = UnityEngine.Random.Range(0, list.Count);
            list[index].ShowClickBubble();
            list.RemoveAt(index);
        }
    }
    #endregion 
}
