/*
 * Calls FTUEClearGoods on the MarketShelf of a named scene object, then completes. A missing
 * object still completes the action, so the step never blocks.
 */
using UnityEngine;
public class ForceClearMarketItem : SVProtoActionController
{
    public string targetName;
    public ForceClearMarketItem(SVProtoAction data):base(data)
    {
        targetName = data.param1 ;
    }

    public override void Start()
    {
        base.Start();
        GameObject target = GameActionUtils.FindObjectByName(targetName);
        if (target == null)
        {
            _isComplete = true;
            return;
        }

        target.GetComponent<MarketShelf>().FTUEClearGoods();
        _isComplete = true;
    }
}
