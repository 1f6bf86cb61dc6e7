using System;
using System.Globalization;

// Override form of a merchant source: "<itemId,merchantId,points,minPoints,maxPoints,pointMultiplier,chance,maxSlots,pikeSpecialChance>".
public class ProtoMerchantSourceOverride : ProtoOverride
{
    public string itemId = string.Empty;
    public string merchantId = string.Empty;
    public int points;
    public int minPoints;
    public int maxPoints;
    public int pointMultiplier;
    public int chance;
    public int maxSlots;
    public int pikeSpecialChance;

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
        itemId = parts[0].Substring(1);
        merchantId = parts[1];
        points = Convert.ToInt32(parts[2], CultureInfo.InvariantCulture);
        minPoints = Convert.ToInt32(parts[3], CultureInfo.InvariantCulture);
        maxPoints = Convert.ToInt32(parts[4], CultureInfo.InvariantCulture);
        pointMultiplier = Convert.ToInt32(parts[5], CultureInfo.InvariantCulture);
        chance = Convert.ToInt32(parts[6], CultureInfo.InvariantCulture);
        maxSlots = Convert.ToInt32(parts[7], CultureInfo.InvariantCulture);
        pikeSpecialChance = Convert.ToInt32(parts[8], CultureInfo.InvariantCulture);
    }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "<{0},{1},{2},{3},{4},{5},{6},{7},{8}>",
            itemId, merchantId, points, minPoints, maxPoints, pointMultiplier, chance, maxSlots, pikeSpecialChance);
    }
}
