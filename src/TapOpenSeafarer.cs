// The trading post on the farm: tapping it opens the trading (community) dialog.
using UnityEngine;

public class TapOpenSeafarer : SVTouchBehavior
{
    public static TapOpenSeafarer Instance;

    private void Awake()
    {
        if (!SVGameManager.VisitMode)
        {
            Instance = this;
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void TapAction()
    {
        SeafarerManager_New.Instance.OpenBuyDialog();
    }

    public override bool OnTouch(SVGestureEvent gesture)
    {
        if (!(gesture is SVTapEvent))
        {
            return false;
        }
        TapAction();
        return true;
    }
}
