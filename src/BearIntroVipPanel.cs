using UnityEngine;

// The store's VIP panel: the player's VIP level, shown when a VIP enters the store or asks to see it.
public class BearIntroVipPanel : MonoBehaviour
{
    public UILabel vipLevelLabel;

    private StorePanel parent;

    public void Init(StorePanel parent)
    {
        this.parent = parent;
        gameObject.SetActive(false);
    }

    public void SetUp()
    {
        if (vipLevelLabel != null && parent != null)
        {
            vipLevelLabel.text = "VIP." + parent.CurVipLevel;
        }
        gameObject.SetActive(true);
    }

    void OnClose()
    {
        gameObject.SetActive(false);
    }
}
