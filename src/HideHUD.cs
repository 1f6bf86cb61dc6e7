/// <summary>
/// Proto action that hides the HUD at start and completes at once.
/// </summary>
public class HideHUD : SVProtoActionController
{
    public HideHUD(SVProtoAction data) : base(data)
    {
        this.hud = data.param1;
    }

    public override void Start()
    {
        GameProtoActions.ToggleHUD(false);
        this._isComplete = true;
    }

    public string hud;
}
