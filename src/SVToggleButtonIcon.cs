// A button's icons, shown or hidden together.
using UnityEngine;

public class SVToggleButtonIcon : MonoBehaviour
{
    public void ToggleIconsVisible(bool visible)
    {
        foreach (UISprite sprite in GetComponentsInChildren<UISprite>(true))
        {
            sprite.enabled = visible;
        }
    }
}
