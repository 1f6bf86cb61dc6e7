// A merchant on the farm: tapping it opens its dialog with the offers of the merchant component beside it.
using UnityEngine;

public class MerchantBehavior : SVTouchBehavior
{
    public SVDialog MerchantDialogPrefab;

    public override bool OnTouch(SVGestureEvent gesture)
    {
        if (!(gesture is SVTapEvent))
        {
            return false;
        }
        PopMerchantDialog();
        return true;
    }

    public void PopMerchantDialog()
    {
        MerchantMangerComponent merchant = GetComponent<MerchantMangerComponent>() ?? GetComponentInParent<MerchantMangerComponent>();
        if (MerchantDialogPrefab == null || merchant == null || SVUIManager.Instance == null)
        {
            return;
        }
        GameObject dialogObject = SVUIManager.Instance.OpenDialog(MerchantDialogPrefab);
        MerchantDialog dialog = dialogObject == null ? null : dialogObject.GetComponent<MerchantDialog>();
        if (dialog != null)
        {
            dialog.Setup(merchant);
        }
    }
}
