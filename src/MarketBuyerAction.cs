/*
 * Runs a tutorial step that spotlights the first buyer in the shared buyers pool. Start subscribes
 * to that buyer's completion event, turns on the tutorial label, backdrop and focus effect, sets
 * the backdrop material's mask values, speeds the buyer up and disperses the HUD. Update then
 * grows the mask's vertical scale each frame until it reaches the target. The step ends when the
 * buyer raises its completion event, which calls ForceComplete to hide the backdrop and label.
 */
using UnityEngine;

public class MarketBuyerAction : SVProtoActionController
{
    public float arrowUIOffsetY;
    public float arrowUIOffsetX;
    public BuildingHeroController mbc;
    public MarketNpcBuyer buyerController;
    public int leadType;
    
    public MarketBuyerAction(SVProtoAction data) : base(data) { 
        // param4 holds either "x,y" or a single y offset, and only the first two comma-separated
        // parts are read.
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
        leadType = GetInt(data.param6);
    }

    private void IntroductionComplete(GameObject obj) 
    { 
        
    }
    public override void Start()
    {
        // Assumes the pool already holds at least one buyer, such as one added by an earlier
        // introduce or house-buyer step.
        buyerController = SuperMarket.Instance.buyersPool[0];
        // Removing the handler before adding it keeps a single subscription if Start runs again
        // for the same buyer.
        buyerController.buyerComlete -= ForceComplete;
        buyerController.buyerComlete += ForceComplete;

        UIRoot.instance.label.gameObject.SetActive(true);
        UIRoot.SetFtueBg(true);

	    FTUEFocusEffect.showEffect(buyerController.gameObject.name, false,30,10);

       mat = UIRoot.instance.ftueBg.GetComponent<MeshRenderer>().material;
        mat.SetFloat("_alpha", 0.95f);
        mat.SetFloat("_opacity", 1f);
        mat.SetFloat("_intensity", 1f);
        mat.SetFloat("_offsetX", -0.9f);
        mat.SetFloat("_offsetY", 0f);
        // Both scales start at zero, and Update then grows only _scaleY.
        mat.SetFloat("_scaleX", 0f);
        mat.SetFloat("_scaleY", 0f);
        buyerController.speed = 156;

        MarketHudTween.RaiseTween(HUDTweenType.disperse);
    }
    public override void ForceComplete()
    {
        base.ForceComplete();
        UIRoot.SetFtueBg(false);
        UIRoot.instance.label.gameObject.SetActive(false);
    }
    private Material mat;
    float speed = 2;
    float targetScaleY = 2;
    float initScaleY;
    /// <summary>
    /// initScaleY starts at 0 and rises by speed × deltaTime each frame, so at speed 2 it passes
    /// the target of 2 after about one second and then stops changing.
    /// </summary>
    public override void Update()
    { 
	    if(initScaleY <targetScaleY)
	    {
		    initScaleY+=Time.deltaTime*speed;
		    mat.SetFloat("_scaleY",initScaleY);
	    }    
    }
       
    
}
