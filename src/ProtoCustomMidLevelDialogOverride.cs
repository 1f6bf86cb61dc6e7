/*
 * Holds editable mid-level dialog fields. Override copies all six onto the proto with the same id,
 * and an unknown id leaves the database unchanged.
 */
using UnityEngine;
using proto_helpers;


	public class ProtoCustomMidLevelDialogOverride : ProtoOverride
	{
		public string id = string.Empty;
		public string customTitle = string.Empty;
		public string lootTableId = string.Empty;
		public string lootTableId2 = string.Empty;
		public string lootTableId3 = string.Empty;
		public int xpRequirement = 0;
			
		public override void Override()
		{
			ProtoCustomMidLevelDialog ownProto= SVProtoDatabase.GetDataByTypeAndId<ProtoCustomMidLevelDialog>(id);
			if(ownProto != null)
			{
				ownProto.id = id;
				ownProto.customTitle = customTitle;
				ownProto.lootTableId = lootTableId;
				ownProto.lootTableId2 = lootTableId2;
				ownProto.lootTableId3 = lootTableId3;
				ownProto.xpRequirement = xpRequirement;
			}
		}
	}
