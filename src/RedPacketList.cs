/*
 * Shows the detail view of a red packet: a header for the local player, one list row per claimant
 * and a summary of what has been claimed. Setup fills it from a list the caller passes in, and
 * SetupFamily fills it from the family chat's current packet. Start registers the static instance
 * and may hide the send button. OnSend opens a purchase dialog when a family packet has been
 * loaded; otherwise it passes the red packet flow to private or world chat.
 */
using UnityEngine;
using System.Collections.Generic;
using RalmeBex;
/// <summary>
/// Plain data for one claim entry. None of the constants are read in this file.
/// </summary>
public class RedPacketInfo
{
	public const int RP_PLAYER_NUM = 10;
	public const int RP1_DIAMOND_NUM = 120;
	public const int RP2_DIAMOND_NUM = 280;
	public const int RP3_DIAMOND_NUM = 666;
	public const int RP1_COST = 6;
	public const int RP2_COST = 12;
	public const int RP3_COST = 25;

	public string id;
	public byte type;
	public long uid;
	public int level;
	public int face;
	public string icon;
	public string name;
	public bool valide;
	public int diamond;
	public bool luckyest;

}

public class RedPacketList : MonoBehaviour
{
	public static RedPacketList instance;
	public GameObject ScrollableHitZone;
	public UISprite playerIcon;
	public UILabel playerName;

	public UILabel diamondNum;

	public GameObject itemPrefab;
	public UITable grid; 
	private RedPacketInfo redPacketInfo;

	public UILabel tipDesc;

	public UISprite diamondIcon1;
	RalmeBex.FamilyRedPack f_pack;
	
	public UISprite diamondIcon;
	void Start()
	{
		RedPacketList.instance = this;
		// When the payment SDK reports IsCP, the send button is hidden, so OnSend cannot be
		// reached through it.
		if(PaymentSDK.getInstance.IsCP())
		{
			transform.Find("sendBtn").gameObject.SetActive(false);
		}
	} 
	void Update (){
		
	}

	//红包详情
    public void Setup(int myDiamond, int allDiamond, int playerNum, List<RedPacketInfo> rpis, byte type)
	{
		// The header icon comes from the stored LtIconId preference and falls back to id 14 when
		// none is saved; ReplaceRoleDialog writes this key after a purchase.
		playerIcon.spriteName = IconManager.getIconById (PlayerPrefs.GetInt("LtIconId", 14)).iconname;
		playerName.text = GameRegister.getPlayerName();
		diamondNum.text = myDiamond.ToString();

		int diamond = 0;
		// Each entry adds one row under the table, and the claimed amounts are summed for the
		// summary line.
		for(int i = 0; i < rpis.Count; ++i)
		{
			RedPacketInfo rpi = rpis[i];
			GameObject item = NGUITools.AddChild(grid.gameObject, itemPrefab);
			RedPacketListItem rpis_item = item.GetComponent<RedPacketListItem>();
			rpis_item.Setup(rpi, ScrollableHitZone, type);
			diamond += rpi.diamond;
		}
		
		var panel = ScrollableHitZone.GetComponent<SVSnappedPanel>();
		// The scroll limit grows by 82 for each row after the first: 3 entries give 108 + 2*82 =
		// 272, and 1 entry gives 108.
		panel.BottomEdgeOffset = 108+ (rpis.Count-1)*82;

		tipDesc.text = "已领取"+rpis.Count+"/"+playerNum+"，共"+ diamond+"/"+allDiamond;

		Vector3 local_pos=tipDesc.transform.position;
		local_pos=tipDesc.transform.localPosition;
		Vector3 local_pos1=diamondIcon1.transform.position;
		diamondIcon1.transform.position.Set(local_pos.x+334,local_pos1.y,local_pos1.z);

		// Type 0 selects the hard-currency sprite, and every other type selects the soft one.
		if (type == 0) 
		{
			diamondIcon.spriteName="currency-hard-001";
			diamondIcon1.spriteName="currency-hard-001";
		} 
		else 
		{
			diamondIcon.spriteName="currency-soft-001";
			diamondIcon1.spriteName="currency-soft-001";
		}

	}
	//家族红包
	public void SetupFamily()
	{
		// f_pack keeps this packet after setup, and its being non-null is what later routes OnSend
		// to the purchase dialog.
		f_pack = FamilyChatScript.instance.mRedPacketInfo;

		playerIcon.spriteName = IconManager.getIconById(PlayerPrefs.GetInt("LtIconId", 1)).iconname;
		playerName.text = GameRegister.getPlayerName();
		// The header amount is the gold of the entry whose joyId matches the local user; if that
		// user has no entry, the label keeps its earlier text.
		FamilyRedRole fr = f_pack.redRoles.Find((FamilyRedRole v)=>{return v.joyId == SocialNet.UserID;});
		if(fr != null)
			diamondNum.text = fr.gold.ToString();
		var panel = ScrollableHitZone.GetComponent<SVSnappedPanel>();
		int gold = 0;
		if(f_pack.redRoles != null)
		{
			foreach(FamilyRedRole role in f_pack.redRoles){
				GameObject item = NGUITools.AddChild(grid.gameObject, itemPrefab);
				RedPacketListItem rpis_item = item.GetComponent<RedPacketListItem>();
				rpis_item.FamilyRedPackSetup(role, ScrollableHitZone, f_pack.type);
				gold += role.gold;
			}
		}

		// The totals come from the packet's own maxNum and maxGold, not from caller arguments.
		tipDesc.text = "已领取"+f_pack.redRoles.Count+"/"+f_pack.maxNum+"，共"+ gold+"/"+f_pack.maxGold;
		Vector3 local_pos=tipDesc.transform.position;
		local_pos=tipDesc.transform.localPosition;
		Vector3 local_pos1=diamondIcon1.transform.position;
		diamondIcon1.transform.position.Set(local_pos.x+334,local_pos1.y,local_pos1.z);

		// Only type 1 switches to the soft-currency sprite; other types keep whatever the sprites
		// already show.
		if(f_pack.type == 1)
		{
			diamondIcon.spriteName="currency-soft-001";
			diamondIcon1.spriteName="currency-soft-001";
		}
	}
	void OnShare(){
		GameCenter.Instance.ShareToWX (false, 3, "share_rp.jpg");
		LtLog.Info("OnShare");
	}
	void OnSend(){
		// Under Pay_DxOnly sending is blocked entirely, and a not-open toast is shown instead.
		if(PaymentSDK.getInstance.getPayType() != PayType.Pay_DxOnly)
		{
			if(f_pack != null)
			{
				// Opens the gift dialog with only the Weixin and Zhifubao tabs visible and Weixin
				// selected.
				GiftPackageDialog giftDialog = IAPManager_New.Instance.OpenGiftDialog(3, 66, false, false, true, true).GetComponent<GiftPackageDialog>();
				// CollectConSuccess is attached to a static callback, so it runs whenever a gift
				// payment reports back.
				GiftPackageDialog.PayGiftCallBack+= CollectConSuccess;
				giftDialog.DuanxinTab.gameObject.SetActive(false);
				giftDialog.YouhuiTab.gameObject.SetActive(false);
				giftDialog.WeixinTab.gameObject.SetActive(true);
				giftDialog.ZhifubaoTab.gameObject.SetActive(true);
				giftDialog.WeixinTab.Select();
			}
			else
			{
				// Without a family packet, this dialog closes first; world chat takes the red
				// packet only when the private chat call returns false.
				SVUIManager.Instance.CloseDialog(gameObject);
				if(!PrivateChatDialog.SOnRedPacket())
				{
					WorldChatScript.SOnRedPacket();
				}
			}
		}
		else
		{
            ToasterHelper.ShowInfoToaster("该功能暂未开放", 1.5f);
		}
	}

	void CollectConSuccess(Currency obj)
	{
		//成功后存储掉
		if(obj.id == 113)
		{
			PlayerPrefs.Save();
		}
	}
}
