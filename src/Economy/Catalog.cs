using System.Collections.Generic;

namespace Economy
{
    // The items this game sells for real money.
    public class Catalog
    {
        public List<Item> Items = new List<Item>();

        public Catalog()
        {
        }

        public Catalog(List<Item> items)
        {
            Items = items ?? new List<Item>();
        }

        public Item ItemByCode(string code)
        {
            return Items.Find(i => i.Code == code);
        }

        public Item ItemBySku(string sku)
        {
            return Items.Find(i => i.Sku == sku);
        }

        public Item ItemBySkuAndVariantCode(string sku, string variantCode)
        {
            return Items.Find(i => i.Sku == sku && (variantCode == null || i.VariantCode == variantCode));
        }

        public List<object> ToList()
        {
            List<object> list = new List<object>();
            foreach (Item item in Items)
            {
                list.Add(item.ToDictionary());
            }
            return list;
        }

        public static Catalog FromList(List<object> list)
        {
            Catalog catalog = new Catalog();
            if (list != null)
            {
                foreach (object entry in list)
                {
                    Dictionary<string, object> dict = entry as Dictionary<string, object>;
                    if (dict != null)
                    {
                        catalog.Items.Add(Item.FromDictionary(dict));
                    }
                }
            }
            return catalog;
        }
    }
}
