// The order board building: the HUD shortcut opens its merchant dialog through it.
using UnityEngine;

public class OrderboardShortCut : MonoBehaviour
{
    public static OrderboardShortCut instance;

    private void Awake()
    {
        if (!SVGameManager.VisitMode)
        {
            instance = this;
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void OpenOrder()
    {
        MerchantBehavior merchant = GetComponentInChildren<MerchantBehavior>();
        if (merchant != null)
        {
            merchant.PopMerchantDialog();
        }
    }
}
