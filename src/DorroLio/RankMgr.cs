/*
 * Holds client-side ranking state for eight rank types: a validity record and a list of IRank
 * entries per type, plus one entry for the local player on each of six boards. The dictionaries
 * and every self-rank entry are created on first read of their m-prefixed property, so the backing
 * fields stay null until then. GetrankById reads the per-type lists, and checkRankEnabled runs a
 * callback straight away.
 */
using CYRINO.Dravalin;
using LTComm;
using RalmeBex;
using System.Collections.Generic;
using System;

namespace DorroLio
{
    public class RankMgr : Singleton<RankMgr>
    {
        private Dictionary<RankType, RankValid> rankValid;
        private Dictionary<RankType, List<IRank>> rankList;

        /// <summary>
        /// Public unread counter that starts at 0; nothing in this class changes it.
        /// </summary>
        public int unreadNum = 0;

        private FamilyRank selfFamilyRank;
        private FarmRank selfFarmRank;
        private FamilyPersonGongxianRank selfFamilygongxianRank;
        private FamilyPersonRedPackRank selfFamilyRedPackRank;
        private MarketRank selfMarketRank;
        /// <summary>
        /// Unlike the other self-rank fields this one is public, so code reading it directly sees
        /// null until mSelfMarketSellRank has been read once.
        /// </summary>
        public MarketSellRank selfMarketSellRank;

        public RankMgr()
        {

        }

        /// <summary>
        /// Built on first read with eight entries, each starting as valid with time 0. Later reads
        /// return the same dictionary, so changes made through it last as long as the manager.
        /// </summary>
        public Dictionary<RankType, RankValid> mRankValid
        {
            get
            {
                if (rankValid == null)
                {
                    rankValid = new Dictionary<RankType, RankValid>();
                    rankValid.Add(RankType.FAMILYLEVEL, new RankValid { valid = true, time = 0 });
                    rankValid.Add(RankType.FARMLEVEL, new RankValid { valid = true, time = 0 });
                    rankValid.Add(RankType.FAMILYPERSONCONTRIBUTTION, new RankValid { valid = true, time = 0 });
                    rankValid.Add(RankType.FAMILYREDPACK, new RankValid { valid = true, time = 0 });
                    rankValid.Add(RankType.TAONIU, new RankValid { valid = true, time = 0 });
                    rankValid.Add(RankType.COINTREE, new RankValid { valid = true, time = 0 });
                    rankValid.Add(RankType.MARKETLEVEL, new RankValid { valid = true, time = 0 });
                    rankValid.Add(RankType.MARKETSELL, new RankValid { valid = true, time = 0 });
                }
                return rankValid;
            }
        }

        /// <summary>
        /// Built on first read with an empty list for each of the eight rank types. A type not
        /// added here has no key, so indexing with it throws KeyNotFoundException.
        /// </summary>
        public Dictionary<RankType, List<IRank>> mRankList
        {
            get
            {
                if (rankList == null)
                {
                    rankList = new Dictionary<RankType, List<IRank>>();
                    rankList.Add(RankType.FAMILYLEVEL, new List<IRank>());
                    rankList.Add(RankType.FARMLEVEL, new List<IRank>());
                    rankList.Add(RankType.FAMILYPERSONCONTRIBUTTION, new List<IRank>());
                    rankList.Add(RankType.FAMILYREDPACK, new List<IRank>());
                    rankList.Add(RankType.TAONIU, new List<IRank>());
                    rankList.Add(RankType.COINTREE, new List<IRank>());
                    rankList.Add(RankType.MARKETLEVEL, new List<IRank>());
                    rankList.Add(RankType.MARKETSELL, new List<IRank>());
                }
                return rankList;
            }
        }

        /// <summary>
        /// The getter creates a default FamilyRank when none is stored, and assigning null makes
        /// the next read create a fresh one. The five self-rank properties below follow the same
        /// pattern.
        /// </summary>
        public FamilyRank mSelfFamilyRank
        {
            get
            {
                if (selfFamilyRank == null)
                {
                    selfFamilyRank = new FamilyRank();
                }
                return selfFamilyRank;
            }
            set
            {
                selfFamilyRank = value;
            }
        }

        public FarmRank mSelfFarmRank
        {
            get
            {
                if (selfFarmRank == null)
                {
                    selfFarmRank = new FarmRank();
                }
                return selfFarmRank;
            }
            set
            {
                selfFarmRank = value;
            }
        }

        public FamilyPersonGongxianRank mSelfFamilygongxianRank
        {
            get
            {
                if (selfFamilygongxianRank == null)
                {
                    selfFamilygongxianRank = new FamilyPersonGongxianRank();
                }
                return selfFamilygongxianRank;
            }
            set
            {
                selfFamilygongxianRank = value;
            }
        }

        public FamilyPersonRedPackRank mSelfFamilyRedPackRank
        {
            get
            {
                if (selfFamilyRedPackRank == null)
                {
                    selfFamilyRedPackRank = new FamilyPersonRedPackRank();
                }
                return selfFamilyRedPackRank;
            }
            set
            {
                selfFamilyRedPackRank = value;
            }
        }

        public MarketRank mSelfMarketRank
        {
            get
            {
                if (selfMarketRank == null)
                {
                    selfMarketRank = new MarketRank();
                }
                return selfMarketRank;
            }
            set
            {
                selfMarketRank = value;
            }
        }

        public MarketSellRank mSelfMarketSellRank
        {
            get
            {
                if (selfMarketSellRank == null)
                {
                    selfMarketSellRank = new MarketSellRank();
                }
                return selfMarketSellRank;
            }
            set
            {
                selfMarketSellRank = value;
            }
        }
        /// <summary>
        /// Indexes mRankList directly, so it returns the live list, whose edits show in the
        /// manager. A type outside the eight registered ones throws KeyNotFoundException.
        /// </summary>
        public List<IRank> GetrankById(RankType rankType)
        {
            return mRankList[rankType];
        }



        /// <summary>
        /// Public delegate that takes a rank type; it stays null until a caller assigns it.
        /// </summary>
        public Action<RankType> rankCallback;

        /// <summary>
        /// Runs the action at once with no condition; a null action throws NullReferenceException.
        /// </summary>
        public static void checkRankEnabled(Action call)
        {
            call.Invoke();
        }


    }
}
