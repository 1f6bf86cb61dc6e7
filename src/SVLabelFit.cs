// Keeps a label within a box: its scale (font size) shrinks from the desired size until the text fits.
using UnityEngine;

public class SVLabelFit : MonoBehaviour
{
    public float DesiredFontSize = 24f;
    public float MaxWidth;
    public float MaxHeight;

    private UILabel _label;

    public UILabel label
    {
        get
        {
            if (_label == null)
            {
                _label = GetComponent<UILabel>();
                if (_label == null)
                {
                    _label = gameObject.AddComponent<UILabel>();
                }
            }
            return _label;
        }
    }

    void Start()
    {
        refresh();
    }

    public void refresh()
    {
        float size = DesiredFontSize;
        Vector2 printed = label.relativeSize;
        if (MaxWidth > 0f && printed.x * size > MaxWidth)
        {
            size = MaxWidth / printed.x;
        }
        if (MaxHeight > 0f && printed.y * size > MaxHeight)
        {
            size = MaxHeight / printed.y;
        }
        label.transform.localScale = new Vector3(size, size, 1f);
    }
}
