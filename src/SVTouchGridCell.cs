// A cell of a touch grid: NGUI hands it its presses and clicks, and a long press as a hold; each cell says what they do.
using UnityEngine;

public class SVTouchGridCell : MonoBehaviour
{
    public virtual void OnClick()
    {
    }

    public virtual void OnHeld()
    {
    }

    public virtual void OnPress(bool pressed)
    {
    }
}
