using System.Collections.Generic;

namespace Economy
{
    // A catalog entry that can be bought with real money: what it costs and what it grants.
    public class Item
    {
        public string Code;
        public string Sku;
        public string VariantCode;
        public string Name;
        public string Description;
        public Price Price;
        public Price LocalizedPrice;
        public Dictionary<string, object> XData;
        public List<AccountAdjustmentRecord> Adjustments = new List<AccountAdjustmentRecord>();
        // The grants before a sale changed them; empty when the item is not on sale.
        public List<AccountAdjustmentRecord> OriginalAdjustments = new List<AccountAdjustmentRecord>();

        public long GetAdjustmentAmount(string code)
        {
            return Sum(Adjustments, code);
        }

        public long GetOriginalAdjustmentAmount(string code)
        {
            return OriginalAdjustments.Count > 0 ? Sum(OriginalAdjustments, code) : Sum(Adjustments, code);
        }

        private static long Sum(List<AccountAdjustmentRecord> records, string code)
        {
            long total = 0;
            foreach (AccountAdjustmentRecord record in records)
            {
                if (record.Code == code)
                {
                    total += record.GetAmountPlusOrMinus();
                }
            }
            return total;
        }

        public Dictionary<string, object> ToDictionary()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>
            {
                { "code", Code }, { "sku", Sku }, { "variantCode", VariantCode }, { "name", Name }, { "description", Description },
                { "adjustments", ToList(Adjustments) }, { "originalAdjustments", ToList(OriginalAdjustments) },
            };
            if (Price != null)
            {
                dict["price"] = Price.ToDictionary();
            }
            if (LocalizedPrice != null)
            {
                dict["localizedPrice"] = LocalizedPrice.ToDictionary();
            }
            if (XData != null)
            {
                dict["xdata"] = XData;
            }
            return dict;
        }

        public static Item FromDictionary(Dictionary<string, object> dict)
        {
            Item item = new Item();
            item.Code = DictionaryUtils.GetString(dict, "code");
            item.Sku = DictionaryUtils.OptString(dict, "sku", item.Code);
            item.VariantCode = DictionaryUtils.GetString(dict, "variantCode");
            item.Name = DictionaryUtils.OptString(dict, "name", item.Code);
            item.Description = DictionaryUtils.OptString(dict, "description", string.Empty);
            item.Price = Price.FromDictionary(LTUtil.GetDictionary(dict, "price"));
            item.LocalizedPrice = Price.FromDictionary(LTUtil.GetDictionary(dict, "localizedPrice")) ?? item.Price;
            item.XData = LTUtil.GetDictionary(dict, "xdata");
            item.Adjustments = FromList(dict, "adjustments");
            item.OriginalAdjustments = FromList(dict, "originalAdjustments");
            return item;
        }

        private static List<object> ToList(List<AccountAdjustmentRecord> records)
        {
            List<object> list = new List<object>();
            foreach (AccountAdjustmentRecord record in records)
            {
                list.Add(record.ToDictionary());
            }
            return list;
        }

        private static List<AccountAdjustmentRecord> FromList(Dictionary<string, object> dict, string key)
        {
            List<AccountAdjustmentRecord> records = new List<AccountAdjustmentRecord>();
            foreach (Dictionary<string, object> entry in LTUtil.GetList(dict, key))
            {
                AccountAdjustmentRecord record = AccountAdjustmentRecord.FromDictionary(entry);
                if (record != null)
                {
                    records.Add(record);
                }
            }
            return records;
        }
    }
}
