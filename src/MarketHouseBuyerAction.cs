/*
 * Spawns a buyer flagged as the house-guide buyer and adds it to the shared buyers pool, where
 * later steps such as MarketBuyerAction read index 0. The step completes in Start.
 */
using UnityEngine;

public class MarketHouseBuyerAction : SVProtoActionController {

	public MarketNpcBuyer buyerController;

	public MarketHouseBuyerAction(SVProtoAction data) : base(data) { }

	// Use this for initialization
	public override void Start()
	{
		buyerController = SuperMarket.Instance.GenNpc<MarketNpcBuyer>(SuperMarket.Instance.buyer);
        buyerController.HouseGuideBuyer = true;
        SuperMarket.Instance.buyersPool.Add(buyerController);
        ForceComplete();
	}

    void OnDestroy() {
    }

    public override void ForceComplete()
    {
        base.ForceComplete();
    }
	
	public override void Update()
	{

    }  
}
