/*
 * Shows a cost popup with the item's icon and "-count" text, then destroys itself after two
 * seconds. The timer uses unscaled real time from IgnoreTimeScale, so it still runs while the
 * game's time scale is zero.
 */
using UnityEngine;

public class DecoratePayTips : IgnoreTimeScale 
{
	public UISprite icon;
	public UILabel lblCost;

	bool fly = false;

	float flyDuration = 2f;

	public Animation _anim;
	string clipName = "awardfly";

	void Update()
	{
		UpdateRealTimeDelta();

		flyDuration -= realTimeDelta;
		if (flyDuration <= 0)
		{
			Destroy(gameObject);
		}
	}

	public void SetUp(string item, int count)
	{
		ProtoInventoryItem conf = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(item);

		// Unknown item ids leave the icon and label unchanged.
		if (conf != null)
		{
			icon.spriteName = conf.icon;
			icon.atlas = SVUIManager.Instance.GetAtlasForSpriteName(conf.icon);
			lblCost.text = string.Format("-{0}", count);
			fly = true;
		}
	}
}
