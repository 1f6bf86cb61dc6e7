// A building stage the player finishes by swiping over the site.
public class SwipeConstructionStage : ConstructionStage
{
    public int SwipesNeeded = 1;

    private int _swipes;

    public override bool IsComplete
    {
        get { return Started && _swipes >= SwipesNeeded; }
    }

    public void Swipe()
    {
        if (Started)
        {
            _swipes++;
        }
    }
}
