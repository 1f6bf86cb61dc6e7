using System.Collections.Generic;
using UnityEngine;

namespace Economy
{
    // Store front of a payment provider whose billing service lives on the device. The purchase is queued and
    // handed to the billing service; this device has none, so it answers BillingNotSupported through the
    // StoreFrontListener, as the native service reports its errors.
    public abstract class DeviceBillingStoreFront : AbstractStoreFront
    {
        protected abstract string ProviderName { get; }

        public override void Purchase(Item item, Dictionary<string, object> additionalProperties)
        {
            string requestId = CryptoUtils.GenerateGuid();
            Dictionary<string, object> queued = new Dictionary<string, object>
            {
                { "variantCode", item.VariantCode },
                { "additionalProperties", additionalProperties },
            };
            LocalStorageFactory.GetInstance().AddItemPurchaseToQueue(requestId, MiniJSON.Json.Serialize(queued));
            EconomyLog.d(ProviderName, "Purchase " + item.Code + " (" + item.Sku + ") request " + requestId);
            Dictionary<string, object> answer = new Dictionary<string, object>
            {
                { StoreFrontConstants.ITEM_SKU, item.Sku },
                { StoreFrontConstants.REQUEST_ID, requestId },
                { StoreFrontConstants.ERROR_CODE, "BillingNotSupported" },
                { StoreFrontConstants.ERROR_MESSAGE, ProviderName + " billing is not available on this device" },
            };
            Listener().OnPurchaseError(MiniJSON.Json.Serialize(answer));
        }

        public override void ClosePurchase(RealMoneyPurchase purchase)
        {
            EconomyLog.d(ProviderName, "ClosePurchase " + purchase.TransactionIdentifier);
        }

        public override void EnableLogging()
        {
            EconomyLog.Enabled = true;
        }

        public override void Initialize()
        {
            EconomyLog.d(ProviderName, "Initialize");
        }

        public override void OnDestroy()
        {
        }

        // Nothing was ever bought through the absent billing service.
        public override void RestoreNonConsumablePurchases()
        {
            Listener().OnPurchaseRestoreInitiated(string.Empty);
            Listener().OnPurchaseRestoreCompleted(string.Empty);
        }

        public override void Startup()
        {
            EconomyLog.d(ProviderName, "Startup");
        }

        // The billing service would send localized prices; the catalog prices stay.
        public override void UpdateItemPrices(List<string> itemSkus)
        {
            EconomyLog.d(ProviderName, "No localized prices for " + (itemSkus != null ? itemSkus.Count : 0) + " items");
        }

        private static StoreFrontListener Listener()
        {
            StoreFrontListener listener = Object.FindObjectOfType<StoreFrontListener>();
            if (listener == null)
            {
                GameObject go = new GameObject("StoreFrontListener");
                Object.DontDestroyOnLoad(go);
                listener = go.AddComponent<StoreFrontListener>();
            }
            return listener;
        }
    }
}
