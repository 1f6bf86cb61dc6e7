/*
 * Gives scene-wide access to the market house controls placed in MarketHouses. It can return them
 * as a list, sum population over unlocked houses, or find a house object by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarketHousesManager : MonoBehaviour
{
	public static MarketHousesManager Instance;

	public MarketHouseControl[] MarketHouses;

	private void Awake()
	{
		// In visit mode Instance is not assigned, so it keeps any earlier value.
		if (!MarketHud.isVisitMode)
		{
			Instance = this;
		}
	}

	public List<MarketHouseControl> GetMarketHouses()
	{
		List<MarketHouseControl> list = new List<MarketHouseControl>();
		if (MarketHouses != null && MarketHouses.Length > 0)
		{
			for (int i = 0; i < MarketHouses.Length; i++)
			{
				list.Add(MarketHouses[i]);
			}
		}
		return list;
	}

	public int GetPopulations()
	{
		int num = 0;
		if (MarketHouses != null && MarketHouses.Length > 0)
		{
			for (int i = 0; i < MarketHouses.Length; i++)
			{
				if (MarketHouses[i].HouseData != null && MarketHouses[i].HouseData.level > 0)
				{
					// Population is looked up by the house's level alone, and houses at level 0 or
					// with no data add nothing.
					int population = MarketConfManager.instance.GetMarketHouseConf(MarketHouses[i].HouseData.level).population;
					num += population;
				}
			}
		}
		return num;
	}

	public GameObject GetMarketHouse(int houseId)
	{
		GameObject result = null;
		if (MarketHouses != null && MarketHouses.Length > 0)
		{
			for (int i = 0; i < MarketHouses.Length; i++)
			{
				// The first control with a matching HouseID wins, and null is returned if none
				// match.
				if (MarketHouses[i].HouseID == houseId)
				{
					result = MarketHouses[i].gameObject;
					break;
				}
			}
		}
		return result;
	}
}
