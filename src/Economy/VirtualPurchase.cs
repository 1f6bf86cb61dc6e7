using System;
using System.Collections.Generic;

namespace Economy
{
    // A purchase paid with virtual currency, kept in the same dictionary form as a real-money one (class "virtualPurchase").
    public class VirtualPurchase : Purchase
    {
        private VirtualPurchase(string itemDescription, string itemCode, string itemVariantCode, string itemName,
            Dictionary<string, object> itemXData, long quantity, DateTime timestamp, string transactionIdentifier, bool restore)
            : base(itemDescription, itemCode, itemVariantCode, itemName, itemXData, quantity, timestamp, transactionIdentifier, restore)
        {
        }

        public static new VirtualPurchase FromDictionary(Dictionary<string, object> dictionary)
        {
            if (dictionary == null)
            {
                return null;
            }
            return new VirtualPurchase(
                DictionaryUtils.GetString(dictionary, SerializingConstants.ITEM_DESCRIPTION),
                DictionaryUtils.GetString(dictionary, SerializingConstants.ITEM_CODE),
                DictionaryUtils.GetString(dictionary, SerializingConstants.ITEM_VARIANT_CODE),
                DictionaryUtils.GetString(dictionary, SerializingConstants.ITEM_NAME),
                DictionaryUtils.GetDictionary(dictionary, SerializingConstants.ITEM_XDATA),
                DictionaryUtils.GetInt(dictionary, SerializingConstants.QUANTITY),
                DateUtils.DateFromISO8601(DictionaryUtils.GetString(dictionary, SerializingConstants.TIMESTAMP)),
                DictionaryUtils.GetString(dictionary, SerializingConstants.TRANSACTION_IDENTIFIER),
                DictionaryUtils.GetBool(dictionary, SerializingConstants.RESTORE));
        }

        public override Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>()
            {
                [SerializingConstants.CLASS] = SerializingConstants.VIRTUAL_PURCHASE,
                [SerializingConstants.ITEM_CODE] = ItemCode,
                [SerializingConstants.ITEM_VARIANT_CODE] = ItemVariantCode,
                [SerializingConstants.ITEM_NAME] = ItemName,
                [SerializingConstants.ITEM_DESCRIPTION] = ItemDescription,
                [SerializingConstants.QUANTITY] = Convert.ToInt32(Quantity),
                [SerializingConstants.TIMESTAMP] = DateUtils.DateToISO8601(Timestamp),
                [SerializingConstants.TRANSACTION_IDENTIFIER] = TransactionIdentifier,
                [SerializingConstants.ITEM_XDATA] = ItemXData,
                [SerializingConstants.RESTORE] = IsRestore,
            };
        }
    }
}
