/*
 * Holds a level-up dialog proto as editable fields, turning its non-string members into text and
 * back. HandleCustomType stores the camera expression in its ProtoExpressionOverride text form and
 * the dialog type as its enum name. Override parses those strings again and writes the listed
 * values onto the proto with the matching id.
 */
using UnityEngine;
using proto_helpers;
using System.Reflection;


	public class ProtoCustomLevelUpDialogOverride : ProtoOverride
	{
		public string id = string.Empty;
		public bool autoTapAfterPan = false;
		public string buttonLocText = string.Empty;
		public string cameraPanEnabledExpression = string.Empty;
		public string cameraTarget = string.Empty;
		public int cameraZoom = 0;
		public string featureIcons = string.Empty;
		public string featureLocTexts = string.Empty;
		public int level = 0;
		public string customShowFeature = string.Empty;
		public string customShowFeatureLocTexts = string.Empty;
		public string customShowItem = string.Empty;
		public string type = string.Empty;
			
		protected override void HandleCustomType(ProtoMemberEntry entry, FieldInfo fInfo)
		{
			// An entry with no value leaves the current field text unchanged.
			if(entry.mValue == null)
				return;


			if(entry.mType == typeof(ProtoExpression))
			{
				cameraPanEnabledExpression = ProtoExpressionOverride.create((ProtoExpression)entry.mValue).ToString();
			}
			if(entry.mType == typeof(CustomLevelUpDialogType))
			{
				type = entry.mValue.ToString();
			}
		}
		
		
		public override void Override()
		{
			ProtoCustomLevelUpDialog ownProto= SVProtoDatabase.GetDataByTypeAndId<ProtoCustomLevelUpDialog>(id);
			if(ownProto != null)
			{
				ownProto.id = id;
				ownProto.autoTapAfterPan = autoTapAfterPan;
				ownProto.buttonLocText = buttonLocText;
				// A new ProtoExpression replaces the old one. An empty expression string leaves
				// its rpnStream null, because parsing an empty string sets nothing.
				ownProto.cameraPanEnabledExpression = new ProtoExpression();
				ProtoExpressionOverride expre = ProtoExpressionOverride.create(cameraPanEnabledExpression);
				ownProto.cameraPanEnabledExpression.rpnStream = expre.rpnStream;
				ownProto.cameraTarget = cameraTarget;
				ownProto.cameraZoom = cameraZoom;
				ownProto.featureIcons = CreateStringArrayWithString(featureIcons);
				ownProto.featureLocTexts = CreateStringArrayWithString(featureLocTexts);
				ownProto.level = level;
				ownProto.type = CreateEnum<CustomLevelUpDialogType>(type);
			}
		}
	}
