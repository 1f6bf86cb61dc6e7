using UnityEngine;

// Button that opens the in-app purchase dialog on a page; the dialog calls back to switch pages.
public class ButtonOpenInAppPurchaseDialog : MonoBehaviour
{
    public SVDialog dialogPrefab;
    public IAPPageCurrencyType pageType;

    private void OnClick()
    {
        OpenBuyPage(pageType);
    }

    public void OpenBuyPage(IAPPageCurrencyType page)
    {
        GameObject dialog = SVUIManager.Instance.OpenDialog(dialogPrefab);
        IAPDialog_New iap = dialog != null ? dialog.GetComponent<IAPDialog_New>() : null;
        if (iap != null)
        {
            iap.Setup(page, this);
        }
    }
}
