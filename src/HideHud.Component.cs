// While enabled, the HUD is moved out of the way (dispersed); disabling brings it back. (File name apart from HideHUD.cs, which MSBuild would take for the same file.)
using UnityEngine;

public class HideHud : MonoBehaviour
{
    void OnEnable()
    {
        HUDTween.RaiseTween(HUDTweenType.disperse);
    }

    void OnDisable()
    {
        HUDTween.RaiseReset(HUDTweenType.disperse);
    }
}
