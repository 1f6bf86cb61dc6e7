/*
 * Spawns a shop-guide buyer, adds it to the buyers pool and subscribes to shop-entry
 * notifications. The step completes only when the notification reports that this same buyer
 * entered the shop.
 */
using UnityEngine;

public class MarketShopBuyerAction : SVProtoActionController {

    public MarketNpcBuyer buyerController;
    public MarketShopBuyerAction(SVProtoAction data) : base(data)
	{
	}

	// Use this for initialization
	public override void Start()
	{
        buyerController = SuperMarket.Instance.GenNpc<MarketNpcBuyer>(SuperMarket.Instance.buyer);
        buyerController.ShopGuideBuyer = true;
        SuperMarket.Instance.buyersPool.Add(buyerController);
        MarketNotifications.BuyerEnterShop += BuyerEnterCallback;
	}

    /// <summary>
    /// Removes the shop-entry subscription added in Start.
    /// </summary>
    void OnDestroy() {
        MarketNotifications.BuyerEnterShop -= BuyerEnterCallback;
    }
    void BuyerEnterCallback(MarketNpcBuyer marketNpcBuyer) {
        // The reference comparison means only the buyer spawned in Start completes the step, and
        // other buyers are ignored.
        if (marketNpcBuyer == buyerController)
        {
            ForceComplete();
        }
        
    }

    public override void ForceComplete()
    {
        base.ForceComplete();
    }
	
	public override void Update()
	{
     
                          
    }


}
