/*
 * Picks one extra reward at random from a configured list, weighting each entry by its
 * categoryRate and leaving out market energy when SuperMarket says no energy can be added. The
 * static Instance is set in Start and cleared on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarketExtraRewardsManager : MonoBehaviour
{
	public static MarketExtraRewardsManager Instance;

	public List<ExtraReward> lstExtrarewards;

	// Use this for initialization
	void Start()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		Instance = null;
	}

	public ExtraReward GetExtraReward()
	{
		ExtraReward reward = null;

		List<ExtraReward> lstExtraRewardsTemp = new List<ExtraReward>();

		foreach (ExtraReward extraReward in lstExtrarewards)
		{
			// Energy rewards are kept only when energy can be added; every other key is always
			// kept.
			if ((extraReward.itemKey.Equals("market_energy") && SuperMarket.CanAddEnergy() )
				|| !extraReward.itemKey.Equals("market_energy"))			
			{
				lstExtraRewardsTemp.Add(extraReward);
			}
		}

		if (lstExtraRewardsTemp != null && lstExtraRewardsTemp.Count > 0)
		{
			int totalRate = 0;
			int tempTotalRate = 0;
			int random = 0;

			foreach (ExtraReward extraReward in lstExtraRewardsTemp)
			{
				totalRate += extraReward.categoryRate;
			}

			// Example: rates 10 and 30 give total 40, so 0 to 9 picks the first and 10 to 39 the
			// second. A total of 0 yields 0, which no entry beats, so null is returned.
			random = UnityEngine.Random.Range(0, totalRate);

			foreach (ExtraReward extraReward in lstExtraRewardsTemp)
			{
				tempTotalRate += extraReward.categoryRate;

				if (random < tempTotalRate)
				{
					reward = extraReward;
					break;
				}
			}
		}

		return reward;
	}
}

[System.Serializable]
public class ExtraReward
{
	public string itemKey;
	public int itemValue;
	public int categoryRate;
}
