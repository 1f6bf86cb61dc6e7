// The game's doober: an SVDoober that can show its own sprite and text, and calls back when it reaches the HUD.
using System;
using UnityEngine;

public class MyDoober : SVDoober
{
    // Runs each time a MyDoober reaches the HUD.
    public static Action FinishCallback;

    public string atlasName;
    // Where the doober first flies to (zero: straight to the HUD).
    public Vector3 flyPos = Vector3.zero;
    public Transform sourceTran;
    // Flutters out onto the screen before flying.
    public bool isFluts;

    public Action ReachOutCallback { get { return reachOutAction; } set { reachOutAction = value; } }
    public string spriteName { get { return spriteNames; } set { spriteNames = value; } }
    public float pauseTime { get { return PauseTime; } set { PauseTime = value; } }
    public bool enableDooberSize { get { return EnableDooberSize; } set { EnableDooberSize = value; } }
    public Color textColor { get { return TextColor; } set { TextColor = value; } }

    protected override void Start()
    {
        if (sourceTran != null)
        {
            transform.position = sourceTran.position;
        }
        if (flyPos != Vector3.zero)
        {
            transform.position = flyPos;
        }
        DisperseOnMap = DisperseOnMap || isFluts;
        base.Start();
    }

    protected override UIAtlas IconAtlas(string icon)
    {
        return SVUIManager.Instance.GetAtlasForSpriteName(icon, atlasName);
    }

    protected override void OnArrived()
    {
        if (FinishCallback != null)
        {
            FinishCallback();
        }
    }
}
