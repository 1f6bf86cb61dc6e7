/*
 * Fills RankMgr's ranking state from a frame whose first byte selects the rank type; no base
 * header is read. Each type reads a count, that many entries into the matching list, and then the
 * player's own rank. Lists are cleared before refilling, and a negative self rank is stored alone
 * with no further fields after it. The two family-person types use a count of -1 to mark the
 * ranking unavailable and read a time instead, leaving their list untouched. For every type, the
 * family net tip's finish callback gets 805 and the tip is closed.
 */
using System.Collections.Generic;
using RalmeBex;
using LTNet;
using DorroLio;
using UnityEngine;

namespace AlnoLor
{
	// Token: 0x02000593 RID: 1427
	public class RankingResponse : Response
	{
		// Token: 0x06003118 RID: 12568 RVA: 0x0001482A File Offset: 0x00012C2A
		public RankingResponse()
		{
		}

		// Token: 0x06003119 RID: 12569 RVA: 0x000614D0 File Offset: 0x0005F8D0
		public override void Deserialize(DataStream reader)
		{
			// An unknown type matches no case and reads nothing more, but still reaches the
			// callback and close at the end.
			RankType rankType = (RankType)reader.ReadByte();
			switch (rankType)
			{
			case RankType.FAMILYLEVEL:
			{
				// The list is cleared before reading, so a count of 0 leaves this ranking empty.
				List<IRank> list = LTComm.Singleton<RankMgr>.Instance.mRankList[RankType.FAMILYLEVEL];
				list.Clear();
				int rankCount = reader.ReadInt32();
				for (int i = 0; i < rankCount; i++)
				{
					FamilyRank familyRank = new FamilyRank();
					familyRank.type = RankType.FAMILYLEVEL;
					// The reads follow the wire order (rank, name, level, familygongxian, leader
					// name), and reordering them misaligns the rest of the stream.
					familyRank.familyRank = reader.ReadInt32();
					familyRank.familyName = reader.ReadString8();
					familyRank.familyLevel = reader.ReadByte();
					familyRank.familygongxian = reader.ReadInt32();
					familyRank.familyLeaderName = reader.ReadString8();
					list.Add(familyRank);
				}
				int selfRank = reader.ReadInt32();
				// A negative self rank comes with no family fields, so -1 sets familyRank to -1
				// and leaves the other fields as they were.
				if (selfRank < 0)
				{
					LTComm.Singleton<RankMgr>.Instance.mSelfFamilyRank.familyRank = selfRank;
				}
				else
				{
					// This changes RankMgr's shared mSelfFamilyRank object in place.
					FamilyRank mSelfFamilyRank = LTComm.Singleton<RankMgr>.Instance.mSelfFamilyRank;
					mSelfFamilyRank.familyRank = selfRank;
					mSelfFamilyRank.familyName = reader.ReadString8();
					mSelfFamilyRank.familyLevel = reader.ReadByte();
					mSelfFamilyRank.familygongxian = reader.ReadInt32();
					mSelfFamilyRank.familyLeaderName = reader.ReadString8();
				}
				break;
			}
			case RankType.FARMLEVEL:
			{
				List<IRank> list = LTComm.Singleton<RankMgr>.Instance.mRankList[rankType];
				list.Clear();
				int rankCount = reader.ReadInt32();
				for (int i = 0; i < rankCount; i++)
				{
					FarmRank farmRank = new FarmRank();
					farmRank.type = RankType.FARMLEVEL;
					farmRank.playerRank = reader.ReadInt32();
					farmRank.playerId = reader.ReadUInt64();
					farmRank.playerName = reader.ReadString8();
					farmRank.playerLevel = reader.ReadInt32();
					list.Add(farmRank);
				}
				// The farm self rank is always a bare int with no further fields, whatever its
				// sign.
				LTComm.Singleton<RankMgr>.Instance.mSelfFarmRank.playerRank = reader.ReadInt32();
				break;
			}
			case RankType.FAMILYPERSONCONTRIBUTTION:
			{
				int rankCount = reader.ReadInt32();
				// -1 is the only sentinel: count -1 sets valid to false and reads a time, while
				// count 0 is valid and clears the list.
				bool valid = rankCount != -1;
				LTComm.Singleton<RankMgr>.Instance.mRankValid[RankType.FAMILYPERSONCONTRIBUTTION].valid = valid;
				if (!valid)
				{
					// On this path the previous list is kept unchanged.
					int time = reader.ReadInt32();
					LTComm.Singleton<RankMgr>.Instance.mRankValid[RankType.FAMILYPERSONCONTRIBUTTION].time = time;
				}
				else
				{
					List<IRank> list = LTComm.Singleton<RankMgr>.Instance.mRankList[rankType];
					list.Clear();
					for (int i = 0; i < rankCount; i++)
					{
						FamilyPersonGongxianRank familyPersonGongxianRank = new FamilyPersonGongxianRank();
						familyPersonGongxianRank.type = RankType.FAMILYPERSONCONTRIBUTTION;
						familyPersonGongxianRank.playerRank = reader.ReadInt32();
						familyPersonGongxianRank.playerId = reader.ReadUInt64();
						familyPersonGongxianRank.playerName = reader.ReadString8();
						familyPersonGongxianRank.playerGongxian = reader.ReadInt32();
						list.Add(familyPersonGongxianRank);
					}
					int selfRank = reader.ReadInt32();
					// Only the player's contribution follows a nonnegative self rank, not an id or
					// name.
					if (selfRank < 0)
					{
						LTComm.Singleton<RankMgr>.Instance.mSelfFamilygongxianRank.playerRank = selfRank;
					}
					else
					{
						FamilyPersonGongxianRank mSelfFamilygongxianRank = LTComm.Singleton<RankMgr>.Instance.mSelfFamilygongxianRank;
						mSelfFamilygongxianRank.playerRank = selfRank;
						mSelfFamilygongxianRank.playerGongxian = reader.ReadInt32();
					}
				}
				break;
			}
			case RankType.FAMILYREDPACK:
			{
				int rankCount = reader.ReadInt32();
				// Same layout as the contribution ranking: -1 means a time follows instead of
				// entries.
				bool valid = rankCount != -1;
				LTComm.Singleton<RankMgr>.Instance.mRankValid[RankType.FAMILYREDPACK].valid = valid;
				if (!valid)
				{
					LTComm.Singleton<RankMgr>.Instance.mRankValid[RankType.FAMILYREDPACK].time = reader.ReadInt32();
				}
				else
				{
					List<IRank> list = LTComm.Singleton<RankMgr>.Instance.mRankList[rankType];
					list.Clear();
					for (int i = 0; i < rankCount; i++)
					{
						FamilyPersonRedPackRank familyPersonRedPackRank = new FamilyPersonRedPackRank();
						familyPersonRedPackRank.type = RankType.FAMILYREDPACK;
						familyPersonRedPackRank.playerRank = reader.ReadInt32();
						familyPersonRedPackRank.playerId = reader.ReadUInt64();
						familyPersonRedPackRank.playerName = reader.ReadString8();
						familyPersonRedPackRank.playerRedPack = reader.ReadInt32();
						list.Add(familyPersonRedPackRank);
					}
					int selfRank = reader.ReadInt32();
					if (selfRank < 0)
					{
						LTComm.Singleton<RankMgr>.Instance.mSelfFamilyRedPackRank.playerRank = selfRank;
					}
					else
					{
						FamilyPersonRedPackRank mSelfFamilyRedPackRank = LTComm.Singleton<RankMgr>.Instance.mSelfFamilyRedPackRank;
						mSelfFamilyRedPackRank.playerRank = selfRank;
						mSelfFamilyRedPackRank.playerRedPack = reader.ReadInt32();
					}
				}
				break;
			}
			case RankType.MARKETLEVEL:
			{
				List<IRank> list = LTComm.Singleton<RankMgr>.Instance.mRankList[RankType.MARKETLEVEL];
				list.Clear();
				int rankCount = reader.ReadInt32();
				for (int i = 0; i < rankCount; i++)
				{
					MarketRank marketRank = new MarketRank();
					marketRank.type = RankType.MARKETLEVEL;
					marketRank.playerRank = reader.ReadInt32();
					marketRank.playerId = reader.ReadUInt64();
					marketRank.playerName = reader.ReadString8();
					marketRank.marketPrise = reader.ReadInt32();
					list.Add(marketRank);
				}
				// Market rankings have no -1 sentinel; the list is always cleared and refilled.
				int selfRank = reader.ReadInt32();
				if (selfRank < 0)
				{
					LTComm.Singleton<RankMgr>.Instance.mSelfMarketRank.playerRank = selfRank;
				}
				else
				{
					MarketRank mSelfMarketRank = LTComm.Singleton<RankMgr>.Instance.mSelfMarketRank;
					mSelfMarketRank.playerRank = selfRank;
					mSelfMarketRank.marketPrise = reader.ReadInt32();
				}
				break;
			}
			case RankType.MARKETSELL:
			{
				List<IRank> list = LTComm.Singleton<RankMgr>.Instance.mRankList[RankType.MARKETSELL];
				list.Clear();
				int rankCount = reader.ReadInt32();
				for (int i = 0; i < rankCount; i++)
				{
					MarketSellRank marketSellRank = new MarketSellRank();
					marketSellRank.type = RankType.MARKETSELL;
					marketSellRank.playerRank = reader.ReadInt32();
					marketSellRank.playerId = reader.ReadUInt64();
					marketSellRank.playerName = reader.ReadString8();
					marketSellRank.marketSell = reader.ReadInt32();
					list.Add(marketSellRank);
				}
				int selfRank = reader.ReadInt32();
				if (selfRank < 0)
				{
					LTComm.Singleton<RankMgr>.Instance.mSelfMarketSellRank.playerRank = selfRank;
				}
				else
				{
					MarketSellRank mSelfMarketSellRank = LTComm.Singleton<RankMgr>.Instance.mSelfMarketSellRank;
					mSelfMarketSellRank.playerRank = selfRank;
					mSelfMarketSellRank.marketSell = reader.ReadInt32();
				}
				break;
			}
			}
			// Runs for every rank type, always with 805, before the tip is closed.
			if (FamilyNetTip.instance != null && FamilyNetTip.instance.finishCallback != null)
			{
				FamilyNetTip.instance.finishCallback(805);
			}
			FamilyNetTip.Close();
		}

		// Token: 0x0400215D RID: 8541
		public IData content;
	}
}
