// Shows an item's tooltip (name and description) while its sprite is pressed.
using UnityEngine;

public class ItemTooltip : MonoBehaviour
{
    public ProtoData Item;
    public UILabel Label;

    public string Text
    {
        get { return Item == null ? string.Empty : Item.GetItemTooltip(); }
    }

    private void OnPress(bool pressed)
    {
        if (Label != null)
        {
            Label.text = pressed ? Text : string.Empty;
            Label.gameObject.SetActive(pressed);
        }
    }
}
