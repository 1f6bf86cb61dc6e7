using System;
using System.Globalization;

// Override form of a merchant order: "<id,merchantId,minLevel,maxLevel,lootTableId>"; its offers stay those of the loaded order.
public class ProtoMerchantOrderOverride : ProtoOverride
{
    public string id = string.Empty;
    public string merchantId = string.Empty;
    public int minLevel;
    public int maxLevel;
    public string lootTableId = string.Empty;
    public ProtoMerchantOffer[] offers;

    public override void Override()
    {
    }

    public override void Override(string str)
    {
        string[] parts = str.Split(',');
        if (parts.Length != 5)
        {
            return;
        }
        id = parts[0].Substring(1);
        merchantId = parts[1];
        minLevel = Convert.ToInt32(parts[2], CultureInfo.InvariantCulture);
        maxLevel = Convert.ToInt32(parts[3], CultureInfo.InvariantCulture);
        lootTableId = parts[4];
        ProtoMerchant merchant = SVProtoDatabase.GetDataByTypeAndId<ProtoMerchant>(merchantId);
        if (merchant != null && merchant.orders != null)
        {
            foreach (ProtoMerchantOrder order in merchant.orders)
            {
                if (order.id == id)
                {
                    offers = order.offers;
                }
            }
        }
    }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "<{0},{1},{2},{3},{4}>", id, merchantId, minLevel, maxLevel, lootTableId);
    }
}
