/*
 * Sets the market HUD count for the resource named in param2 to the amount in param3, then
 * completes in Start so the next step follows at once.
 */
using UnityEngine;

public class MarketEnsureReSourseAction : SVProtoActionController
{
    public string resourceType;
    public int amount;

    public MarketEnsureReSourseAction(SVProtoAction data) : base(data) { 
        resourceType = data.param2;
        amount = GetInt(data.param3);
    }

    public override void Start()
    {
        MarketHud.SetResourcesNum(resourceType,amount);
        _isComplete = true;
    }
}
