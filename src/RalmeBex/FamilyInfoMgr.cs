/*
 * Singleton store for the local player's family state: the family info, the player's own member
 * record, the members, member skill bonuses, the join list, applications already sent, the daily
 * tasks and per-task submission counts. Each record and list is created by its property getter on
 * first access, so property readers never get null. ClearInfo clears or nulls each one so the next
 * access starts fresh. Network handlers fill the store through RefreshInfo, the list properties
 * and the refresh methods, and the public callbacks let panels redraw. RefreshInfo also passes the
 * info on to FamilyDataManager, and the Restore methods rebuild state from saved data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalmeBex
{
    public class FamilyInfoMgr : LTComm.Singleton<FamilyInfoMgr>
    {
        #region    //数据

        private FamilyInfo familyInfo;
        private FamilyMember self;
        private List<FamilyMember> familyMember;
        /// <summary>
        /// 成员列表刷新回调
        /// </summary>
        public Action<List<FamilyMember>> openFamilMemberCallback;

        /// <summary>
        /// 贡献值刷新回调
        /// </summary>
        public Action<int> propersityCallback;
        #endregion

        #region    2015-6-11  增加 成员加成技能
        private List<FamilyMateAddition> mateAdditions;//成员加成技能
        #endregion

        #region //2015-6-9  家族申请列表
        private List<FamilyItem> familyItem;//家族申请列表

        /// <summary>
        /// 玩家有津的培养者申请
        /// </summary>
        public Dictionary<int, FamilyItem> hasApplies = new Dictionary<int, FamilyItem>();
        #endregion

        #region //家族任务

        private List<FamilyTask> familyTask;//任务列表
        /// <summary>
        /// Fired by the 824 handler with the rebuilt task list.
        /// </summary>
        public Action<List<FamilyTask>> openTaskCallback;

        private List<FamilyTaskSubmit> taskSubmited;//已经提交过的任务列表
        #endregion

        #region//家族信息
        /// <summary>
        /// 家族信息刷新回调
        /// </summary>
        public Action<FamilyInfo> refreshFamilyInfoCallback;

        /// <summary>
        /// 退出或者被开除出家族回调
        /// </summary>
        public Action QuitOrRemoveFamily;


        /// <summary>
        /// Created with default fields on first access. An id of 0 is what HandleModule and
        /// TryEnterFamily read as no family.
        /// </summary>
        public FamilyInfo mFamilyInfo
        {
            get
            {
                if (familyInfo == null)
                {
                    familyInfo = new FamilyInfo();
                }
                return familyInfo;
            }
            private set
            {
                familyInfo = value;
            }
        }

        public FamilyMember mSelf
        {
            get
            {
                if (self == null)
                {
                    self = new FamilyMember();
                    // A newly created self record gets job 4, which FamilyInfoContent handles like
                    // any job other than 0 or 1.
                    self.job = 4;
                }
                return self;
            }
            private set
            {
                self = value;
            }
        }
        public List<FamilyMember> mFamilyMember
        {
            get
            {
                if (familyMember == null)
                {
                    familyMember = new List<FamilyMember>();
                }
                return familyMember;
            }
            private set
            {
                familyMember = value;
            }
        }
        /// <summary>
        /// Stored on mSelf. Every set fires propersityCallback with the new value, even when the
        /// value is unchanged.
        /// </summary>
        public int mLocalPropersity
        {
            get { return mSelf.prosperity; }
            set
            {
                mSelf.prosperity = value;
                if (propersityCallback != null)
                {
                    propersityCallback(mSelf.prosperity);
                }
            }
        }

        /// <summary>
        /// id and leaderId are not restored, so mFamilyInfo.id keeps its current value, 0 on a
        /// fresh record, while the player's own id and job are set.
        /// </summary>
        public void RestoreBasicFromBlob(FamilyDatatoSave data)
        {
            mFamilyInfo.familyRank = data.rank;
            mFamilyInfo.name = data.name;
            mFamilyInfo.level = data.level;
            mFamilyInfo.leaderName = data.leaderName;
            mFamilyInfo.memberAmount = data.memberAmount;
            mFamilyInfo.memberAmountLimit = data.memberAmountLimit;
            mFamilyInfo.prosperity = data.prosperity;
            mSelf.id = SocialNet.UserID;
            mSelf.job = data.job;
        }

        /// <summary>
        /// Appends without a duplicate check, so restoring the same list twice doubles its entries.
        /// </summary>
        public void RestoreSkillsFromBlob(List<FamilyMateAddition> _mateAdditions)
        {
            foreach (FamilyMateAddition ma in _mateAdditions)
            {
                this.mMateAdditions.Add(ma);
            }
        }

        /// <summary>
        /// Copies the fields into the existing info instead of replacing it, so references to
        /// mFamilyInfo held elsewhere see the new values. The job changes only for a leader or
        /// second leader; otherwise the old job stays.
        /// </summary>
        public void RefreshInfo(FamilyInfo info)
        {
            mFamilyInfo.id = info.id;
            mFamilyInfo.familyRank = info.familyRank;
            mFamilyInfo.name = info.name;
            mFamilyInfo.level = info.level;
            mFamilyInfo.leaderName = info.leaderName;
            mFamilyInfo.memberAmount = info.memberAmount;
            mFamilyInfo.memberAmountLimit = info.memberAmountLimit;
            mFamilyInfo.prosperity = info.prosperity;
            if (SocialNet.UserID == info.leaderId)
            {
                mSelf.job = (int)FamilyTitle.LEADER;
            }
            if (null != info.secondLeaders)
            {
                if (info.secondLeaders.Contains(SocialNet.UserID))
                {
                    // The second-leader check runs after the leader check, so it wins when both
                    // match.
                    mSelf.job = (int)FamilyTitle.SECONDLEADER;
                }
            }
            FamilyDataManager.instance.UpdateData(mFamilyInfo);
        }

        /// <summary>
        /// hasApplies is checked against the current family id before the info is dropped, and the
        /// whole dictionary is cleared a few lines later. Each list is cleared before being nulled,
        /// so code still holding the old list sees it empty.
        /// </summary>
        public void ClearInfo()
        {
            if (hasApplies.ContainsKey(mFamilyInfo.id))
            {
                hasApplies.Remove(mFamilyInfo.id);
            }
            // Nulling makes the next mFamilyInfo or mSelf access build a fresh default, with id 0
            // and job 4.
            mFamilyInfo = null;
            mSelf = null;
            mFamilyMember.Clear();
            mFamilyMember = null;

            mMateAdditions.Clear();
            mMateAdditions = null;

            mFamilyItem.Clear();
            mFamilyItem = null;

            if (null != hasApplies)
            {
                hasApplies.Clear();
            }

            mFamilyTask.Clear();
            mFamilyTask = null;
            mTaskSubmited.Clear();
            mTaskSubmited = null;
        }

        #endregion

        #region//2015-6-11 成员加成技能    

        public List<FamilyMateAddition> mMateAdditions
        {
            get
            {
                if (mateAdditions == null)
                {
                    mateAdditions = new List<FamilyMateAddition>();
                }
                return mateAdditions;
            }
            private set
            {
                mateAdditions = value;
            }
        }

        /// <summary>
        /// Both feature and level must match; returns null when no entry matches.
        /// </summary>
        public FamilyMateAddition GetMateAddition(SkillFeature feature, int flevel)
        {
            return mMateAdditions.Find(delegate(FamilyMateAddition v)
            {
                return v.feature == feature && v.level == flevel;
            });
        }

        /// <summary>
        /// The lookup uses feature alone. A level at or above the stored one updates that entry's
        /// level and value in place. A lower level, or no entry at all, adds a new entry, so one
        /// feature can end up with several entries, such as level 3 plus level 2.
        /// </summary>
        public void RefreshMateAddition(SkillFeature feature, int flevel, int value)
        {
            FamilyMateAddition fma = mMateAdditions.Find(delegate(FamilyMateAddition v)
            {
                return v.feature == feature;
            });

            if (fma != null && flevel >= fma.level)
            {
                fma.level = flevel;
                fma.acce_Num = value;
            }
            else
            {
                fma = new FamilyMateAddition();
                fma.level = flevel;
                fma.feature = feature;
                fma.acce_Num = value;
                mateAdditions.Add(fma);
            }
        }
        #endregion

        #region//2015-6-9  家族申请列表

        public List<FamilyItem> mFamilyItem
        {
            get
            {
                if (familyItem == null)
                {
                    familyItem = new List<FamilyItem>();
                }
                return familyItem;
            }
            private set
            {
                familyItem = value;
            }
        }

        /// <summary>
        /// The first application stored for a family id is kept, and later ones with the same id
        /// are ignored.
        /// </summary>
        public void SaveHasApplies(FamilyItem item)
        {
            if (!hasApplies.ContainsKey(item.id))
            {
                hasApplies.Add(item.id, item);
            }
        }

        public FamilyItem GetHasAppliesById(int id)
        {
            if (hasApplies.ContainsKey(id))
            {
                return hasApplies[id];
            }
            return null;
        }

        public void RemoveHasAppliesById(int id)
        {
            if (hasApplies.ContainsKey(id))
            {
                hasApplies.Remove(id);
            }
        }

        #endregion

        #region //2015-6-15 家族任务

        public List<FamilyTask> mFamilyTask
        {
            get
            {
                if (familyTask == null)
                {
                    familyTask = new List<FamilyTask>();
                }
                return familyTask;
            }
            private set
            {
                familyTask = value;
            }
        }

        public List<FamilyTaskSubmit> mTaskSubmited
        {
            get
            {
                if (taskSubmited == null)
                {
                    taskSubmited = new List<FamilyTaskSubmit>();
                }
                return taskSubmited;
            }
            private set
            {
                taskSubmited = null;
            }
        }

        public FamilyTaskSubmit GetTaskSubmited(int id)
        {
            return mTaskSubmited.Find(delegate(FamilyTaskSubmit v)
            {
                return v.id == id;
            });
        }

        /// <summary>
        /// Updates the count of an existing id or appends a new record, so this method never adds a
        /// second record for the same id.
        /// </summary>
        public void RefreshTaskSubmited(int id, int num)
        {
            FamilyTaskSubmit fwp = mTaskSubmited.Find(delegate(FamilyTaskSubmit v)
            {
                return v.id == id;
            });
            if (fwp != null)
            {
                fwp.submitNum = num;
            }
            else
            {
                fwp = new FamilyTaskSubmit();
                fwp.id = id;
                fwp.submitNum = num;
                taskSubmited.Add(fwp);
            }
        }

        #endregion
    }
}
