/*
 * Fills one row of the red packet list from either a RedPacketInfo entry or a family packet role,
 * setting the avatar, name, amount, lucky tag and currency sprite. Each setup method adds a
 * UIForwardEvents that forwards press and drag to the given scroll zone, so dragging a row scrolls
 * the whole list.
 */
using UnityEngine;
using RalmeBex;
public class RedPacketListItem : MonoBehaviour
{


	public UISprite playerIcon;
	public UILabel playerName;
	public GameObject luckyTag;

	public UILabel diamondNum;
	public UISprite diamondIcon;

	RedPacketInfo redPacketInfo;
	FamilyRedPack familyRedpack;
	void Start()
	{
		
	}

	void Update (){
		
	}

	public void Setup(RedPacketInfo rpi, GameObject zone, byte type)
	{
		this.redPacketInfo = rpi;
		
		UIForwardEvents fe = gameObject.AddComponent<UIForwardEvents>();
		fe.onDrag = true;
		fe.onPress = true;
		fe.target = zone;

		// Only other players get an avatar from their face id; the local player's row keeps the
		// prefab's sprite.
		if (rpi.uid != (long)SocialNet.UserID)
		{
			playerIcon.spriteName = IconManager.getIconById (rpi.face).iconname;
			string url= string.Format("logic=Friend&type=5&fid={0}", rpi.uid);
			url= string.Format("{0}/BearFarm/Bear?{1}&id={2}",SocialNet.ip, url,SocialNet.UserID);
		}
		playerName.text = redPacketInfo.name;
		diamondNum.text = redPacketInfo.diamond.ToString();

		if (redPacketInfo.luckyest) 
		{
			luckyTag.SetActive(true);
		}
		// Type 1 shows soft currency, and any other value shows hard currency.
		if(type==1)
		{
			diamondIcon.spriteName="currency-soft-001";
		}
		else
		{
			diamondIcon.spriteName="currency-hard-001";
		}

	}
	//家族
	public void FamilyRedPackSetup(FamilyRedRole role, GameObject zone, int type)
	{
		UIForwardEvents fe = gameObject.AddComponent<UIForwardEvents>();
		fe.onDrag = true;
		fe.onPress = true;
		fe.target = zone;
		
		// The local player's row uses local data, the stored LtIconId and the registered name,
		// instead of the role's fields.
		if (role.joyId == SocialNet.UserID) 
		{
			playerIcon.spriteName=IconManager.getIconById(PlayerPrefs.GetInt("LtIconId", 1)).iconname;
			playerName.text = GameRegister.getPlayerName();
		}
		else
		{
			playerIcon.spriteName = IconManager.getIconById(role.faceIcon).iconname;
			playerName.text=role.name;
		}
		diamondNum.text = role.gold.ToString();
		if(type==1)
		{
			// Other types leave the prefab's currency sprite unchanged.
			diamondIcon.spriteName="currency-soft-001";
		}
	}

	public void SetupFamily(FamilyRedPack rpi, GameObject zone)
	{
		familyRedpack = rpi;
		
		UIForwardEvents fe = gameObject.AddComponent<UIForwardEvents>();
		fe.onDrag = true;
		fe.onPress = true;
		fe.target = zone;
		
		playerIcon.spriteName = IconManager.getIconById(PlayerPrefs.GetInt("LtIconId", 1)).iconname;
		// Name, amount and lucky tag are read from redPacketInfo, which only Setup assigns.
		playerName.text = redPacketInfo.name;
		diamondNum.text = redPacketInfo.diamond.ToString();
		
		if (redPacketInfo.luckyest) 
		{
			luckyTag.SetActive(true);
		}
	}
}
