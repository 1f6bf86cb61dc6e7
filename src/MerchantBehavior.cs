// A merchant on the farm: tapping it opens its dialog with the offers of the merchant component beside it.
using UnityEngine;

public class MerchantBehavior : MonoBehaviour
{
    public SVDialog MerchantDialogPrefab;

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
