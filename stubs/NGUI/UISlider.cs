// Stand-in for NGUI: UISlider, a 0..1 value (optionally in steps) shown by the width of its foreground and reported on change.
using UnityEngine;

public class UISlider : MonoBehaviour, IPrefabParts
{
    public delegate void OnValueChange(float val);

    public Transform foreground;
    public Vector2 fullSize = Vector2.zero;
    public int numberOfSteps;
    public OnValueChange onValueChange;
    [SerializeField] float rawValue = 1f;

    public float sliderValue
    {
        get
        {
            float v = Mathf.Clamp01(rawValue);
            return numberOfSteps > 1 ? Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1) : v;
        }
        set
        {
            float before = sliderValue;
            rawValue = Mathf.Clamp01(value);
            float now = sliderValue;
            if (foreground != null)
            {
                if (fullSize == Vector2.zero) fullSize = new Vector2(foreground.localScale.x, foreground.localScale.y);
                Vector3 s = foreground.localScale;
                foreground.localScale = new Vector3(fullSize.x * now, s.y, s.z);
            }
            if (before != now && onValueChange != null) onValueChange(now);
        }
    }

    void IPrefabParts.MakeParts()
    {
        if (foreground == null) foreground = (Transform)Placeholders.Make(typeof(Transform), "Foreground", gameObject);
    }
}
