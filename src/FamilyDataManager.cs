/*
 * Holds the player's family summary and today's family tasks. It also saves the summary, skill
 * additions and submitted tasks into the user blob, and reads them back. Awake publishes the
 * instance, registers for blob save and restore, and hooks ClearAll to FamilyInfoMgr's
 * quit-or-remove event. ClearAll wipes FamilyInfoMgr, the FamilyDataSaveMgr preferences and the
 * family rank notifications. Server data arrives through UpdateData, GetBlobDataToSave writes it
 * under three keys, and RestoreFromBlobData reads those same keys back into familyData and
 * FamilyInfoMgr's lists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using RalmeBex;
using LTComm;

/// <summary>
/// 家族数据管理类 
/// </summary>
public class FamilyDataManager : MonoBehaviour, IUserBlobCallbacks2
{
    /// <summary>
    /// Set in Awake, so it refers to whichever instance woke last.
    /// </summary>
    public static FamilyDataManager instance;
    //家族功能数据来自于本类
    public FamilyDatatoSave familyData;
    public Dictionary<int, RalmeBex.FamilyTask> dicTaskToday = new Dictionary<int, RalmeBex.FamilyTask>();
    public List<RalmeBex.FamilyTaskSubmit> familyTaskSubmit;
    public void Awake()
    {
        familyTaskSubmit = new List<FamilyTaskSubmit>();
        instance = this;
        // This registration is what makes the game call GetBlobDataToSave and RestoreFromBlobData
        // on this component.
        SVGameManager.Instance.RegisterComponentForUserBlob(this);

        SVEntityChunkManager.LoadAddedEntitiesComplete += allEntityLoaded;
        SVLevelManager.LevelUp += OnLevelUp;
        FamilyInfoMgr.Instance.QuitOrRemoveFamily += ClearAll;
    }



    //退出家族
    private void ClearApplies(FmMessage fmsg, bool agree)
    {
        // Only QUIT messages clear the family state; every other message type is ignored.
        if (fmsg.type == (int)RalmeBex.MessageType.QUIT)    //被踢出家族
        {
            ClearAll();
        }
    }

    /// <summary>
    /// Removes the three family rank message types and then saves NotifyManager, so the removal
    /// persists. Setting familyData to null makes the next GetBlobDataToSave return an empty root.
    /// </summary>
    public void ClearAll()
    {
        RalmeBex.FamilyInfoMgr.Instance.ClearInfo();
        FamilyDataSaveMgr.Instance.ClearAll();
        NotifyManager.Instance.RemoveRankMessageByType(RankType.FAMILYLEVEL);
        NotifyManager.Instance.RemoveRankMessageByType(RankType.FAMILYPERSONCONTRIBUTTION);
        NotifyManager.Instance.RemoveRankMessageByType(RankType.FAMILYREDPACK);
        NotifyManager.Instance.Save();

        familyData = null;
    }
    private void OnLevelUp(SVLevelManager levelManager, ProtoLevel protoLevel)
    {
    }
    private void allEntityLoaded()
    {

    }
    void Start()
    {

    }
    void OnDestroy()
    {
        FamilyInfoMgr.Instance.QuitOrRemoveFamily -= ClearAll;
    }



    //服务器返回家族列表
    public void UpdateData(FamilyInfo info)
    {
        // familyData stays null until this method or a blob restore creates it. The job field is
        // not copied here, so it keeps whatever value it already had.
        if (familyData == null)
            familyData = new FamilyDatatoSave();
        familyData.rank = info.familyRank;
        familyData.name = info.name;
        familyData.level = info.level;
        familyData.leaderName = info.leaderName;
        familyData.memberAmount = info.memberAmount;
        familyData.memberAmountLimit = info.memberAmountLimit;
        familyData.prosperity = info.prosperity;
    }

    public BlobSaveDictionary GetBlobDataToSave()
    {
        BlobSaveDictionary rootDic = new BlobSaveDictionary();
        // mFamilyInfo.name is checked first, so when FamilyInfoMgr has no family an empty root is
        // returned whatever familyData holds.
        if (String.IsNullOrEmpty(FamilyInfoMgr.Instance.mFamilyInfo.name) || familyData == null)
            return rootDic;
        //基础 
        BlobSaveDictionary basicDict = new BlobSaveDictionary();
        //技能
        BlobSaveDictionary feaDict = new BlobSaveDictionary();
        //任务
        BlobSaveDictionary taskDic = new BlobSaveDictionary();

        rootDic.Add("Farm_Family", basicDict);
        rootDic.Add("Farm_FamilySkill", feaDict);
        rootDic.Add("Farm_FamilyTaskSubmited", taskDic);
        //当没有家族/角色的时候一些关键数据的初始化保存问题
        if (String.IsNullOrEmpty(familyData.name))
        {
            // Reached when FamilyInfoMgr has a name but familyData does not. This returns null
            // instead of the root, dropping the three sub-dictionaries already added.
            return null;
        }
        // The value stored under _family_id is familyData.rank, and RestoreFromBlobData reads that
        // key back into rank.
        basicDict.Add("_family_id", familyData.rank);
        basicDict.Add("_family_name", familyData.name);
        basicDict.Add("_family_level", familyData.level);
        basicDict.Add("_family_leaderName", familyData.leaderName);
        basicDict.Add("_family_memberAmount", familyData.memberAmount);
        basicDict.Add("_family_amountLimit", familyData.memberAmountLimit);
        basicDict.Add("_family_prosperity", familyData.prosperity);
        basicDict.Add("_self_job", familyData.job);
        // Contribution comes from FamilyInfoMgr.mSelf.prosperity, not from familyData, and the
        // restore writes it back there.
        basicDict.Add("_self_contribution", FamilyInfoMgr.Instance.mSelf.prosperity);
        foreach (FamilyMateAddition feature in FamilyInfoMgr.Instance.mMateAdditions)
        {
            feaDict.Add("_Farm_familySkills_" + feature.feature, feature.Save());
        }
        foreach (FamilyTaskSubmit task in FamilyInfoMgr.Instance.mTaskSubmited)
        {
            taskDic.Add("_Farm_familyTaskSubmited_" + task.id, task.Save());
        }
        return rootDic;
    }

    /// <summary>
    /// Each of the three sections is read in its own try block. A failure partway through one
    /// section keeps the fields and entries read before it, and the method carries on with the next
    /// section.
    /// </summary>
    public void RestoreFromBlobData(Dictionary<string, object> dictionary)
    {
        Dictionary<string, object> basic = dictionary.GetDictionary("Farm_Family");
        if (basic != null)
        {
            try
            {
                if (familyData == null)
                    familyData = new FamilyDatatoSave();
                // TryParse sets the out field to 0 when parsing fails. Level is parsed as a byte,
                // so a stored "300" restores as 0.
                int.TryParse(basic["_family_id"].ToString(), out familyData.rank);
                familyData.name = basic["_family_name"].ToString();
                byte.TryParse(basic["_family_level"].ToString(), out familyData.level);
                familyData.leaderName = basic["_family_leaderName"].ToString();
                int.TryParse(basic["_family_memberAmount"].ToString(), out familyData.memberAmount);
                int.TryParse(basic["_family_amountLimit"].ToString(), out familyData.memberAmountLimit);
                int.TryParse(basic["_family_prosperity"].ToString(), out familyData.prosperity);
                // Job and contribution are written straight into FamilyInfoMgr.mSelf, not into
                // familyData.
                int.TryParse(basic["_self_job"].ToString(), out FamilyInfoMgr.Instance.mSelf.job);
                int.TryParse(basic["_self_contribution"].ToString(), out FamilyInfoMgr.Instance.mSelf.prosperity);
            }
            catch (Exception)
            {

            }

        }
        // Basic info is passed to FamilyInfoMgr only when a non-empty name was restored.
        if (familyData != null && !String.IsNullOrEmpty(familyData.name))
            FamilyInfoMgr.Instance.RestoreBasicFromBlob(familyData);
        Dictionary<string, object> skill = dictionary.GetDictionary("Farm_FamilySkill");
        if (skill != null)
        {
            try
            {
                // Entries are appended to mMateAdditions; the list is not cleared first.
                foreach (string key in skill.Keys)
                {
                    // A value that is not a Dictionary<string, object> throws
                    // InvalidCastException, which is caught below. That stops the rest of the
                    // entries, while the earlier ones stay added.
                    Dictionary<string, object> item = (Dictionary<string, object>)skill[key];
                    RalmeBex.FamilyMateAddition add = new FamilyMateAddition();
                    add.level = item.GetOrDefault("level", 1);
                    add.feature = (SkillFeature)item.GetOrDefault("feature", 1);
                    add.acce_Num = item.GetOrDefault("acce_Num", 0);
                    FamilyInfoMgr.Instance.mMateAdditions.Add(add);
                }
            }
            catch (Exception)
            {


            }
        }
        Dictionary<string, object> task = dictionary.GetDictionary("Farm_FamilyTaskSubmited");
        if (task != null)
        {
            try
            {
                foreach (string key in task.Keys)
                {
                    Dictionary<string, object> item = (Dictionary<string, object>)task[key];
                    FamilyTaskSubmit tasks = new FamilyTaskSubmit();
                    tasks.id = item.GetOrDefault("id", 0);
                    tasks.submitNum = item.GetOrDefault("submitNum", 0);
                    FamilyInfoMgr.Instance.mTaskSubmited.Add(tasks);
                }
            }
            catch (Exception)
            {


            }
        }


    }
    /// <summary>
    /// Clears the dictionary, then keeps the first task seen for each taskType. For example, types
    /// [1, 2, 1] give keys 1 and 2, and key 1 holds the first task.
    /// </summary>
    public void SaveFamilyTasksToday(List<RalmeBex.FamilyTask> data)
    {
        dicTaskToday.Clear();
        foreach (RalmeBex.FamilyTask var in data)
        {
            if (!dicTaskToday.ContainsKey(var.taskType))
            {
                dicTaskToday.Add(var.taskType, var);
            }

        }
    }

    /// <summary>
    /// The id is looked up as a taskType key; a key that is missing throws KeyNotFoundException.
    /// </summary>
    public FamilyTask GetTaskById(int id)
    {
        return dicTaskToday[id];
    }

    /// <summary>
    /// Returns the live dictionary, so a caller's changes alter this manager's state.
    /// </summary>
    public Dictionary<int, RalmeBex.FamilyTask> GetTasksToday()
    {
        return dicTaskToday;
    }
}
