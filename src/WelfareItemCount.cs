/*
 * Fills a gift-item cell with an amount label and an icon sprite. The first setUp looks the key up
 * as an inventory item, or else as a market good id, and stores the amount in preCount. The second
 * setUp can hand its count to startLerp, which starts from that stored preCount.
 */
using UnityEngine;
using System;
public class WelfareItemCount:MonoBehaviour {
  
	public UISprite sp;
	public UILabel count;
    private MarketGoodConf m_goodConf;
	private int preCount;
	public void setUp(WelfareGift.GiftItem giftItem){
        count.text = giftItem.amount.ToString();
        ProtoInventoryItem item = ItemManager.Instance.GetItem(giftItem.key);
        if (item != null)
        {
            sp.atlas = SVUIManager.Instance.GetAtlasForSpriteName(item.icon, null);
            sp.spriteName = item.icon;
        }
        else
        {
            // Reached only when the key names no inventory item; Convert.ToInt32 throws if the key
            // is not an integer string.
            m_goodConf = MarketConfManager.instance.GetGoodDataById(System.Convert.ToInt32(giftItem.key));
            if (m_goodConf != null)
            {
                sp.spriteName = m_goodConf.IconForCurrentLanguage();
                // The sprite name is assigned first because the atlas lookup reads it back from
                // sp.
                sp.atlas = SVUIManager.Instance.GetAtlasForSpriteName(sp.spriteName, null);
            }
        }
        preCount = giftItem.amount;
	}
    public void setUp(System.Collections.Generic.KeyValuePair<string, int> giftItem, bool lerpAni = false)
    {
        if (lerpAni)
        {
            startLerp(giftItem.Value, 1f);
        }
        else
        {
            count.text = giftItem.Value.ToString();
        }
        ProtoInventoryItem item = ItemManager.Instance.GetItem(giftItem.Key);
        sp.atlas = SVUIManager.Instance.GetAtlasForSpriteName(item.icon, null);
        sp.spriteName = item.icon;
    }
	private float lerpTarget;
	private float lerpFrom;
	private float lerpTime;
    private float t = -1f;
	private void startLerp(float to,float duration){
		lerpFrom=preCount;
		lerpTarget=to;
		lerpTime=duration;
		t=0f;
	}
	public void Update(){
	}
}
