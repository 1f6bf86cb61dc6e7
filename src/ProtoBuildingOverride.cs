/*
 * Holds editable building proto fields and writes them onto the proto with the matching id,
 * skipping the write when the id is unknown. Every field is copied as is except upgradeCosts,
 * which stays a string here and is converted by CreatePairArray on the way back.
 */
using UnityEngine;
using proto_helpers;


	public class ProtoBuildingOverride : ProtoOverride
	{
		public string id = string.Empty;
		public int constructionAccelerationCashCost = 0;
		public string constructionLoot = string.Empty;
		public int constructionSteps = 0;
		public int constructionTimeSeconds = 0;
		public int levelUnlock = 0;
		public string prefab = string.Empty;
		public string upgradeCosts = string.Empty;
			
		public override void Override()
		{
			ProtoBuilding ownProto= SVProtoDatabase.GetDataByTypeAndId<ProtoBuilding>(id);
			if(ownProto != null)
			{
				ownProto.id = id;
				ownProto.constructionAccelerationCashCost = constructionAccelerationCashCost;
				ownProto.constructionLoot = constructionLoot;
				ownProto.constructionSteps = constructionSteps;
				ownProto.constructionTimeSeconds = constructionTimeSeconds;
				ownProto.levelUnlock = levelUnlock;
				ownProto.prefab = prefab;
				ownProto.upgradeCosts = CreatePairArray(upgradeCosts);
			}
		}
	}
