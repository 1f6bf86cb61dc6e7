using UnityEngine;

// The small "no goods on this shelf" pick shown above an empty shelf.
public class MarketGuitarPick : MonoBehaviour
{
    public UILabel Tip;
    public UISprite Icon;
    public MarketShelf cur_shelf;

    public void SetItemIcon(string spriteName)
    {
        if (Icon != null)
        {
            Icon.spriteName = spriteName;
        }
    }

    public void Close()
    {
        cur_shelf = null;
        gameObject.SetActive(false);
    }
}
