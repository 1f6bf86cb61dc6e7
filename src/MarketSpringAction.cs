/// <summary>
/// Moves the market view in Start. If no MarketSpringBg exists, it adds one to the MarketDragBg
/// found in the scene, then asks it to act on param1 over param2 seconds with the param3 lock flag.
/// A param4 zoom other than -1, the parse default, also sets the market zoom. The step completes
/// immediately.
/// </summary>
public class MarketSpringAction : SVProtoActionController {

    public float seconds;
    public string target;
    public bool lockTarget;
    public float zoom;
    public MarketSpringAction(SVProtoAction data)
        : base(data)
    {
        target = data.param1;
        seconds = GetFloat(data.param2);
        lockTarget = GetBool(data.param3);
        zoom = GetFloat(data.param4,-1);
    }


    public override void Start()
    {
        base.Start();
        if (MarketSpringBg.instance == null) {
           MarketDragBg dragBg = UnityEngine.Object.FindObjectOfType<MarketDragBg>();
            if (dragBg != null) { 
                dragBg.gameObject.AddComponent<MarketSpringBg>();
            }
        }
        if (MarketSpringBg.instance != null) {
            MarketSpringBg.instance.DoAction(target,seconds,lockTarget);
        }
        if (zoom!= -1) {
            SuperMarket.Instance.setZoom(zoom);
        }

        _isComplete = true;
    }
}
