using System;
using System.Globalization;

// Override form of a merchant offer: "<id,minLevel,maxLevel,maxSlots,chances,bonus,basePrice,bestTime,xp>".
public class ProtoMerchantOfferOverride : ProtoOverride
{
    public string id = string.Empty;
    public int minLevel;
    public int maxLevel;
    public int maxSlots;
    public float chances;
    public int bonus;
    public int basePrice;
    public string bestTime = string.Empty;
    public int xp;

    public override void Override()
    {
    }

    public override void Override(string str)
    {
        string[] parts = str.Split(',');
        if (parts.Length != 9)
        {
            return;
        }
        id = parts[0].Substring(1);
        minLevel = Convert.ToInt32(parts[1], CultureInfo.InvariantCulture);
        maxLevel = Convert.ToInt32(parts[2], CultureInfo.InvariantCulture);
        maxSlots = Convert.ToInt32(parts[3], CultureInfo.InvariantCulture);
        chances = Convert.ToSingle(parts[4], CultureInfo.InvariantCulture);
        bonus = Convert.ToInt32(parts[5], CultureInfo.InvariantCulture);
        basePrice = Convert.ToInt32(parts[6], CultureInfo.InvariantCulture);
        bestTime = parts[7];
        xp = Convert.ToInt32(parts[8], CultureInfo.InvariantCulture);
    }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "<{0},{1},{2},{3},{4},{5},{6},{7},{8}>",
            id, minLevel, maxLevel, maxSlots, chances, bonus, basePrice, bestTime, xp);
    }
}
