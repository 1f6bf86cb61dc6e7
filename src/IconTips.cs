// An icon shown inside a dialog's body text: its sprite name, local position and scale.
using UnityEngine;

public class IconTips
{
    public string icon;
    public Vector3 position;
    public Vector3 scale;

    public IconTips(string icon, Vector3 position, Vector3 scale)
    {
        this.icon = icon;
        this.position = position;
        this.scale = scale;
    }
}
