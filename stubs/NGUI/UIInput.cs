// Stand-in for NGUI: UIInput, a text field that keeps its text and shows it (or its default text, or stars) on its label
// (a prefab's field holds its label).
using UnityEngine;

public class UIInput : MonoBehaviour, IPrefabParts
{
    public UILabel label;
    public int maxChars;
    public bool isPassword;

    string mText = "";
    string mDefaultText;

    // Shown while the field is empty; by default the label's first text.
    public string defaultText
    {
        get { KeepDefault(); return mDefaultText ?? ""; }
        set { mDefaultText = value; UpdateLabel(); }
    }

    public string text
    {
        get { return mText; }
        set
        {
            KeepDefault();
            mText = value ?? "";
            if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
            UpdateLabel();
        }
    }

    void Awake() { KeepDefault(); }

    void IPrefabParts.MakeParts() { if (label == null) label = (UILabel)Placeholders.Make(typeof(UILabel), "Label", gameObject); }

    void KeepDefault() { if (mDefaultText == null && label != null) mDefaultText = label.text; }

    void UpdateLabel()
    {
        if (label == null) return;
        if (string.IsNullOrEmpty(mText)) label.text = mDefaultText ?? "";
        else label.text = isPassword ? new string('*', mText.Length) : mText;
    }
}
