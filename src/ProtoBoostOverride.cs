/*
 * Holds an editable copy of a boost proto's fields. Override finds the stored proto by id and
 * overwrites each field with these values, and does nothing when the id is unknown.
 */
using UnityEngine;
using proto_helpers;


	public class ProtoBoostOverride : ProtoOverride
	{
		public string id = string.Empty;
		public string typeID = string.Empty;
		public string property = string.Empty;
		public int amount = 0;
		public string currency = string.Empty;
		public int price = 0;
		public int duration = 0;
		public string iconName = string.Empty;
		public string color = string.Empty;
			
		public override void Override()
		{
			ProtoBoost ownProto= SVProtoDatabase.GetDataByTypeAndId<ProtoBoost>(id);
			if(ownProto != null)
			{
				ownProto.id = id;
				ownProto.typeID = typeID;
				ownProto.property = property;
				ownProto.amount = amount;
				ownProto.currency = currency;
				ownProto.price = price;
				ownProto.duration = duration;
				ownProto.iconName = iconName;
				ownProto.color = color;
			}
		}
	}
