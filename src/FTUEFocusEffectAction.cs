/*
 * Runs a tutorial step that shows or hides a focus highlight. The constructor reads visibility,
 * target name and an optional size from the action data. Start applies them once and marks the
 * action complete in the same call.
 */
using UnityEngine;
using System;

// ftue聚光灯效果
public class FTUEFocusEffectAction : SVProtoActionController
{
    public string targetName;
    public bool show;
    public Vector2 scaleValue = new Vector2(30, 10);

    /// <summary>
    /// param3 must hold two comma-separated integers, e.g. "40,20" gives scaleValue (40,20). When
    /// it is empty the default (30,10) stays; a non-numeric value or a single part throws.
    /// </summary>
    public FTUEFocusEffectAction(SVProtoAction data):base(data)
    {
        show = GetBool(data.param1);
        targetName = data.param2;

        if (!string.IsNullOrEmpty(data.param3))
        {
            string[] scaleSplit = data.param3.Split(',');
            scaleValue = new Vector2(Convert.ToInt32(scaleSplit[0]), Convert.ToInt32(scaleSplit[1]));
        }
    }

    public override void Start()
    {
        base.Start();
        // The name "sp1" takes a separate path that drives the full-screen tutorial background
        // instead of the per-target effect, and completes at once.
        if (targetName.Equals("sp1"))
        {
            showHorEffect(show);
            _isComplete = true;
            return;
        }

        if (show == true)
        {
            FTUEFocusEffect.showEffect(targetName, true, (int)scaleValue.x, (int)scaleValue.y);
        }
        else
        {
            if (FTUEFocusEffectBinder.instance != null)
            {
                FTUEFocusEffectBinder.instance.gameObject.SetActive(false);
            }
        }

        _isComplete = true;
    }

    public void showHorEffect(bool show)
    {
        UIRoot.SetFtueBg(show);
        if (show)
        {
            FTUEFocusEffect.showEffect(string.Empty, false, 30, 10);
            Material mat = UIRoot.instance.ftueBg.GetComponent<MeshRenderer>().material;
            mat.SetFloat("_alpha", 0.95f);
            mat.SetFloat("_opacity", 1f);
            mat.SetFloat("_intensity", 1f);

            mat.SetFloat("_offsetX", -0.9f);
            mat.SetFloat("_offsetY", 0f);
            mat.SetFloat("_scaleX", 0f);
            mat.SetFloat("_scaleY", 3f);
        }
    }
}
