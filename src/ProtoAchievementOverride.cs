/*
 * Holds an editable copy of an achievement proto's fields and copies them onto the stored proto.
 * Override looks the proto up by id and assigns every field back, including id itself. When no
 * proto with that id exists, nothing changes.
 */
using UnityEngine;
using proto_helpers;


	public class ProtoAchievementOverride : ProtoOverride
	{
		public string id = string.Empty;
		public string gameCenterId = string.Empty;
		public string googlePlayId = string.Empty;
        public string googlePlayIdProduction = string.Empty;
		public string icon = string.Empty;
		public string rewardItem = string.Empty;
		public int steps = 0;
        public int levelUnlock = 0;
        public string group = string.Empty;
        public int sequence = 0;
		public string altLoot = string.Empty;
		public string loot = string.Empty;
			
		public override void Override()
		{
			// The lookup key is this object's id, so changing id sends the write to a different
			// proto.
			ProtoAchievement ownProto= SVProtoDatabase.GetDataByTypeAndId<ProtoAchievement>(id);
			if(ownProto != null)
			{
				ownProto.id = id;
				ownProto.gameCenterId = gameCenterId;
				ownProto.googlePlayId = googlePlayId;
                ownProto.googlePlayIdProduction = googlePlayIdProduction;
				ownProto.icon = icon;
				ownProto.rewardItem = rewardItem;
				ownProto.steps = steps;
				ownProto.levelUnlock = levelUnlock;
				ownProto.group = group;
				ownProto.sequence = sequence;
				ownProto.altLoot = altLoot;
				ownProto.loot = loot;
			}
		}
	}
