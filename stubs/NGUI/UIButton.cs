// Stand-in for NGUI: UIButton, a button that can be disabled (its collider off) and tints its widget on hover.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public Color defaultColor = Color.white;
    public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
    public Color disabledColor = Color.grey;

    bool mEnabled = true;

    public bool isEnabled
    {
        get
        {
            Collider col = GetComponent<Collider>();
            return enabled && (col != null ? col.enabled : mEnabled);
        }
        set
        {
            mEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            Tint(value ? defaultColor : disabledColor);
        }
    }

    public void OnHover(bool isOver)
    {
        if (isEnabled) Tint(isOver ? hover : defaultColor);
    }

    // Tints the first widget of the button.
    void Tint(Color c)
    {
        UIWidget w = GetComponentInChildren<UIWidget>();
        if (w != null) w.color = c;
    }
}
