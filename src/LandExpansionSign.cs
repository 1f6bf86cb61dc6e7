// The sign on a plot of land for sale: the player's tap offers the plot (its toaster, LandExpansionManager.OnTapWorld).
public class LandExpansionSign : SVTouchBehavior
{
    public string LandExpansionId;

    public override bool OnTouch(SVGestureEvent gesture)
    {
        if (!(gesture is SVTapEvent))
        {
            return false;
        }
        LandExpansionManager manager = LandExpansionManager.Instance;
        manager.OnTapWorld(manager.GetLandExpansion(LandExpansionId));
        return true;
    }
}
