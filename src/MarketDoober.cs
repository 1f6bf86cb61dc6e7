// The market's doober: a MyDoober whose "+N" text can be switched off (FlyText), so that of a spray of
// doobers only one shows the text.
public class MarketDoober : MyDoober
{
    public bool FlyText = true;

    protected override string Description()
    {
        return FlyText ? base.Description() : null;
    }
}
