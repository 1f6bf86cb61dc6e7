using CYRINO.Dravalin.ZLocalization;
using UnityEngine;

// The badge of an event boost: its icon, colour and "+N%" text.
public class BoostIcon : MonoBehaviour
{
    public UISprite icon;
    public UILabel label;

    public ProtoBoost Data;

    public void Setup(ProtoBoost data, string locKey)
    {
        Data = data;
        if (data == null)
        {
            return;
        }
        if (icon != null && !string.IsNullOrEmpty(data.iconName))
        {
            icon.spriteName = data.iconName;
        }
        if (label != null)
        {
            label.text = ZLoc.T2("Dialogs", locKey, "percent", data.amount);
        }
    }
}
