/*
 * Timed task entries per star NPC, saved to the user blob. Each item keeps an absolute trigger
 * time rather than a countdown, so the remaining seconds are worked out from UnbiasedTime on every
 * read and time spent away still counts. OnApplicationFixedUpdate moves an unlocked star's waiting
 * task to PreRuning once that time is reached, and every TaskState change is pushed to the bound
 * UI item. MarketStarNpcTaskConfig reads an index and an npc id list from an XML node;
 * MarketStarNpcTask groups items under an index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class MarketStarNpcTaskItem
{
	public int NpcID;
	StarNpcTaskState _TaskState;
    public bool pause;

    public StarNpcTaskPanelItem BindUIItem;

    DateTime targetTriggerDateTime = SVTime.Epoch;


    public MarketStarNpcTaskItem(int npcID)
	{
		this.NpcID = npcID;
		this.TaskState = StarNpcTaskState.Wait;
        //default set
		this.leftSeconds = MarketConfManager.instance.marketStarNpcs[npcID].countDownValue;

    }

    public MarketStarNpcTaskItem(Dictionary<string, object> fromBlob)
    {
        this.NpcID = fromBlob.GetOrDefault("npcId", 0);
        this.TaskState = (StarNpcTaskState)fromBlob.GetOrDefault("taskState", 0);

        // A blob without the key falls back to now, which leaves the task ready at once.
        this.targetTriggerDateTime = DateTime.Parse(fromBlob.GetOrDefault("leftSecFromLastTime", UnbiasedTime.Instance.Now().ToString()));
    }

    public StarNpcTaskState TaskState
    {
        get
        {
            return this._TaskState;
        }
        // The bound UI item is updated on every assignment, even when the state does not change.
        set
        {
            this._TaskState = value;
            if (this.BindUIItem != null)
            {
                this.BindUIItem.UpdateState(this._TaskState);
            }
        }
    }

    public bool isUnlocked
    {
        get
        {
            return MarketStarNpcManager.instance.isNpcUnlocked(NpcID);
        }
    }

    public int level
    {
        get
        {
            return MarketStarNpcManager.instance.getNpcLevel(NpcID);
        }
    }
    

    public float leftSeconds
    {
        get
        {
            // Clamped at 0. For example, a trigger time 10 s in the past reads 0, not -10.
            return Mathf.Max(0, (float)(targetTriggerDateTime - UnbiasedTime.Instance.Now()).TotalSeconds);
        }
        set
        {
            targetTriggerDateTime = UnbiasedTime.Instance.Now().AddSeconds(value);
        }
    }

    public void OnApplicationFixedUpdate(float deltaTime)
    {
        if (!isUnlocked)
        {
            return;
        }
        // The exact comparison with 0 works because the getter clamps every past time to 0.
        if (leftSeconds == 0 && TaskState == StarNpcTaskState.Wait)
        {
            TaskState = StarNpcTaskState.PreRuning;
        }
    }

    public BlobSaveDictionary toBlobSaveDic()
    {
        BlobSaveDictionary dic = new BlobSaveDictionary();
        dic.Add("npcId", NpcID);
        dic.Add("taskState", (int)this.TaskState);

        // Stores the absolute trigger time, not the seconds left.
        dic.Add("leftSecFromLastTime", this.targetTriggerDateTime.ToString());

        return dic;
    }

    public override string ToString()
    {
        return ("ID:" + NpcID + " isUnlocked:" + isUnlocked + " level:" + level + " leftSeconds:" + leftSeconds);
    }

    public MarketStarNpcConf npcConfig
    {
        get
        {
            return MarketConfManager.instance.marketStarNpcs[this.NpcID];
        }
    }

}


public class MarketStarNpcTaskConfig
{
	public int index;
    public List<int> npcIdList;
    internal static MarketStarNpcTaskConfig Load(XMLNode node)
    {
        MarketStarNpcTaskConfig config = new MarketStarNpcTaskConfig
        {
            index = Convert.ToInt32(node.GetValue("@index")),
            npcIdList = MarketStarNpcManager.getIntListByString(node.GetValue("@npcIds"))
        };
        return config;
    }
}

[System.Serializable]
public class MarketStarNpcTask
{
	public int index = -1;
    public List<MarketStarNpcTaskItem> taskList = new List<MarketStarNpcTaskItem>();
}
