// While enabled, the HUD is moved out of the way (dispersed); disabling brings it back.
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
