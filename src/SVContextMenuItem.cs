// One line of a context menu: icon and localised text; a click tells its listeners and closes the menu.
using System;
using UnityEngine;

public class SVContextMenuItem : MonoBehaviour
{
    public UISprite Icon;
    public UILabel Label;
    public SVContextMenu Menu;

    public event Action<SVContextMenuItem> Clicked;

    void OnClick()
    {
        if (Clicked != null)
        {
            Clicked(this);
        }
        if (Menu != null)
        {
            Menu.Close();
        }
    }
}
