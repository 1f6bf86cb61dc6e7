/*
 * Makes sure a buyer exists for later tutorial steps. If the shared buyers pool is empty, Start
 * spawns a buyer, adds it to the pool and gives it a fixed suit string; otherwise it takes the
 * pool's first buyer. Either way the step completes in Start.
 */
using UnityEngine;

public class MarketIntroduceBuyerAction : SVProtoActionController
{
    public float arrowUIOffsetY;
    public float arrowUIOffsetX;
    public BuildingHeroController mbc;
    public MarketNpcBuyer buyerController;
    public string characterSuit;

    public MarketIntroduceBuyerAction(SVProtoAction data) : base(data) {
        characterSuit = "2208,2308,810,804";
        if (data.param4.Contains(","))
        {
            string[] offset = data.param4.Split(',');
            arrowUIOffsetX = GetFloat(offset[0]);
            arrowUIOffsetY = GetFloat(offset[1]);
        }
        else
        {
            arrowUIOffsetY = GetFloat(data.param4);
        }
    
    }
    public string suit = "";
    private void IntroductionComplete(GameObject obj) { 
        
    }
    public override void Start()
    {
        if (SuperMarket.Instance.buyersPool.Count == 0)
        {
            buyerController = SuperMarket.Instance.GenNpc<MarketNpcBuyer>(SuperMarket.Instance.buyer);
            SuperMarket.Instance.buyersPool.Add(buyerController);
            // Only a newly spawned buyer gets this suit, and a reused buyer keeps its own.
            buyerController.suitStr = characterSuit;
        
        }
        else { 
            buyerController = SuperMarket.Instance.buyersPool[0];
        }

        ForceComplete();
    }


    public override void ForceComplete()
    {
        base.ForceComplete();
    }
    public override void Update()
    { }
}
