/*
 * Loads market gift definitions from an XML text asset at Start and opens the gift dialog for a
 * gift type. Instance is set in Awake, so other code can look gifts up by id or type once Start
 * has filled MarketGiftList. For month gifts under the net module, the dialog only opens after a
 * server request answers with the expected protocol id; a failed request disconnects and shows a
 * notice instead. MarketGift holds one parsed entry and keeps month-card state in PlayerPrefs,
 * keyed by gift id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using LTComm;
using RalmeBex;

public class MarketGiftManager : MonoBehaviour
{
	public static MarketGiftManager Instance;

	public TextAsset Asset_MarketGift;
	public SVDialog MarketGiftDialog;

	public List<MarketGift> MarketGiftList = new List<MarketGift>();

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		readMarketGiftsXml();
	}

	/// <summary>
	/// Each matching node becomes one entry in file order, appended to the list; a second call
	/// would add duplicates.
	/// </summary>
	void readMarketGiftsXml()
	{
		string xmlStr = Asset_MarketGift.text;
		XMLParser xmlParser = new XMLParser();
		XMLNode node = xmlParser.Parse(xmlStr);

		XMLNodeList nodeList = node.GetNodeList("MarketGifts>0>MarketGift");
		for (int i = 0; i < nodeList.Count; i++)
		{
			XMLNode item = nodeList[i] as XMLNode;
			MarketGift marketGift = MarketGift.Load(item);
			MarketGiftList.Add(marketGift);
		}

	}

	/// <summary>
	/// Returns the first gift with that id, or null when none matches.
	/// </summary>
	public MarketGift GetMarketGiftConf(int id)
	{
		return this.MarketGiftList.Find(v =>
		{
			return v.id == id;
		});
	}

	/// <summary>
	/// Types are stored as int, so the enum is cast for the comparison; the first match wins and
	/// null is returned when none exists.
	/// </summary>
	public MarketGift GetMarketGiftConfByType(MarketGiftType type)
	{
		return this.MarketGiftList.Find(v =>
		{
			return v.type == (int)type;
		});
	}

	public void OpenMarketGift(MarketGiftType marketGiftType)
    {
		MarketHudTween.RaiseTween(HUDTweenType.disperse);

        // A type with no configured gift makes mg null, and mg.isMonth then throws.
        MarketGift mg = MarketGiftManager.Instance.GetMarketGiftConfByType(marketGiftType);
        if (mg.isMonth)
        {
            if (GameCenter.NeedOpenNetModule)
            {
                // The first callback gets the server's protocol id; only 751 opens the dialog, and
                // any other id just closes the network tip.
                FamilyHelper.Send(0xa0816, protocolId =>
                {
                    FamilyNetTip.Close();

                    if (protocolId == 751)
                    {
                        GameObject go = SVUIManager.Instance.OpenDialog(MarketGiftDialog);
                        go.GetComponent<MarketGiftPanel>().SetUp(mg);

                        if (MarketHud.Instance != null)
                        {
                            // Hands the opened dialog to the HUD's camera handling when the HUD
                            // exists.
                            MarketHud.SetCurHudCamera(go.GetComponent<SVDialog>());
                        }
                    }

                }, delegate()
                {
                    // Failure path: drops the socket, shows a notice, and restores the HUD once
                    // that notice is closed, because no gift dialog will do it.
                    SocketManager.Instance.Disconnect();
                    FamilyNetTip.ShowTip(true, LanguageConfManager.Instance.GetLanguageStrByKey("GNotice15"));
                    FamilyNetTip.instance.GetComponent<SVDialog>().CloseDelegate = delegate()
                    {
                        MarketHudTween.RaiseReset(HUDTweenType.disperse);
                    };
                });
            }
            else
            {
                GameObject go = SVUIManager.Instance.OpenDialog(MarketGiftDialog);
                go.GetComponent<MarketGiftPanel>().SetUp(mg);

                if (MarketHud.Instance != null)
                {
                    MarketHud.SetCurHudCamera(go.GetComponent<SVDialog>());
                }
            }
        }
    }
}


/// <summary>
/// One gift definition parsed from XML, plus month-card purchase and daily-claim state stored in
/// PlayerPrefs under keys suffixed with the gift id.
/// </summary>
public class MarketGift
{
	public int id;
	public int payId;
	public string name;

	/// <summary>
	/// Previous and current prices for several markets, each read from the attribute of the same
	/// name.
	/// </summary>
	public float prev_price;
	public float prev_price_US;
	public float prev_price_UK;
	public float prev_price_UK_US;
	public float prev_price_UK_JPN;
	public float prev_price_UK_KOR;

	public float price;
	public float price_US;
	public float price_UK;
	public float price_UK_US;
	public float price_UK_JPN;
	public float price_UK_KOR;
	public int type;
	public bool isMonth;

	public List<Currency.Item> buyingItems;
	public List<Currency.Item> dailyItems;

	/// <summary>
	/// Bought means LeftDays is positive. Setting true writes an end date 30 server days ahead,
	/// replacing any earlier one; setting false changes nothing.
	/// </summary>
	public bool IsBuyed
	{
		get
		{
			return LeftDays > 0;            
		}

		set
		{
			if (value)
			{
				PlayerPrefs.SetString("MonthCard_LeftDay_End" + this.id, SVTime.getServerTime().AddDays(30).ToString("yyyy-MM-dd"));
				PlayerPrefs.Save();
			}
		}
	}
	public string PrevRewardsDate
	{
		get
		{
			// Holds the last claim day as yyyyMMdd, or an empty string before any claim.
			return PlayerPrefs.GetString("Prev_MonthCard_Rewards_Date" + this.id);
		}
		set
		{
			PlayerPrefs.SetString("Prev_MonthCard_Rewards_Date" + this.id, value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 今天是否还可以领取
	/// </summary>
	/// <returns></returns>
	public bool CollectToday()
	{
		// Same yyyyMMdd format as PrevRewardsDate, so a claim made earlier on the same server day
		// blocks another one.
		string todayStr = SVTime.getServerTime().ToString("yyyyMMdd");

		if (IsBuyed)
		{
			if (todayStr != PrevRewardsDate)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		return false;
	}

	public int LeftDays
	{
		get
		{
			// Despite the local name, this is the stored end date in yyyy-MM-dd form; a missing or
			// unparsable value gives 0 days.
			string MonthCard_LeftDay_Start = PlayerPrefs.GetString("MonthCard_LeftDay_End" + this.id, string.Empty);

			DateTime MonthCard_LeftDay_Start_DateTime = SVTime.Epoch;

			if (DateTime.TryParse(MonthCard_LeftDay_Start, out MonthCard_LeftDay_Start_DateTime))
			{
				// Example: bought today, so the end is today + 30 and LeftDays is 30; tomorrow it
				// is 29, and on the end day it is 0, so IsBuyed turns false.
				TimeSpan timeSpan = MonthCard_LeftDay_Start_DateTime - SVTime.getServerTime().Date;
				return (int)timeSpan.TotalDays;
			}

			return 0;
		}
	}


	/// <summary>
	/// Prices parse with the invariant culture, so '.' is the decimal separator on every device
	/// locale; a malformed number throws and stops the whole XML read. isMonth is true only for the
	/// value 1.
	/// </summary>
	public static MarketGift Load(XMLNode node)
	{
		return new MarketGift()
		{
			id = Convert.ToInt32(node.GetValue("@id")),
			payId = Convert.ToInt32(node.GetValue("@payId")),
			name = node.GetValue("@name"),

			prev_price = float.Parse(node.GetValue("@prev_price"), CultureInfo.InvariantCulture),
			prev_price_US = float.Parse(node.GetValue("@prev_price_US"), CultureInfo.InvariantCulture),
			prev_price_UK = float.Parse(node.GetValue("@prev_price_UK"), CultureInfo.InvariantCulture),
			prev_price_UK_US = float.Parse(node.GetValue("@prev_price_UK_US"), CultureInfo.InvariantCulture),
			prev_price_UK_JPN = float.Parse(node.GetValue("@prev_price_UK_JPN"), CultureInfo.InvariantCulture),
			prev_price_UK_KOR = float.Parse(node.GetValue("@prev_price_UK_KOR"), CultureInfo.InvariantCulture),

			price = float.Parse(node.GetValue("@price"), CultureInfo.InvariantCulture),
			price_US = float.Parse(node.GetValue("@price_US"), CultureInfo.InvariantCulture),
			price_UK = float.Parse(node.GetValue("@price_UK"), CultureInfo.InvariantCulture),
			price_UK_US = float.Parse(node.GetValue("@price_UK_US"), CultureInfo.InvariantCulture),
			price_UK_JPN = float.Parse(node.GetValue("@price_UK_JPN"), CultureInfo.InvariantCulture),
			price_UK_KOR = float.Parse(node.GetValue("@price_UK_KOR"), CultureInfo.InvariantCulture),
			type = Convert.ToInt32(node.GetValue("@type")),
			isMonth = Convert.ToInt32(node.GetValue("@isMonth")) == 1,

			buyingItems = Currency.Item.LoadList(node.GetValue("@buyingItems")),
			dailyItems = Currency.Item.LoadList(node.GetValue("@dailyItems")),
		};
	}
}
