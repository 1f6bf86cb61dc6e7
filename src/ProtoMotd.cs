using ProtoBuf;

// A message-of-the-day card: which card, when it may show and how often it pops up.
[ProtoContract]
[ProtoDerivedFromData(216, typeof(ProtoData))]
public class ProtoMotd : ProtoData
{
    [ProtoMember(18, IsRequired = false)] public int autopopCooldownSeconds { get; set; }
    [ProtoMember(17, IsRequired = false)] public int autopopMaxViews { get; set; }
    [ProtoMember(14, IsRequired = false)] public string cardDataProtoId { get; set; }
    [ProtoMember(10, IsRequired = false)] public MotdCardType cardType { get; set; }
    [ProtoMember(7, IsRequired = false)] public int cooldownSeconds { get; set; }
    [ProtoMember(2, IsRequired = false)] public string experimentName { get; set; }
    [ProtoMember(19, IsRequired = false)] public string flashSaleId { get; set; }
    [ProtoMember(16, IsRequired = false)] public string heroAnimation { get; set; }
    [ProtoMember(15, IsRequired = false)] public string heroName { get; set; }
    [ProtoMember(4, IsRequired = false)] public int levelRequirement { get; set; }
    [ProtoMember(8, IsRequired = false)] public int limitedTimeSeconds { get; set; }
    [ProtoMember(13, IsRequired = false)] public string marketItemId { get; set; }
    [ProtoMember(6, IsRequired = false)] public string prefab { get; set; }
    [ProtoMember(3, IsRequired = false)] public int[] variants { get; set; }

    [ProtoMember(5, IsRequired = false)] public ProtoExpression requirements { get; set; }

    // Runtime state, kept (and saved) by MotdManager.
    public bool runtimeViewed;
    public long runtimeCooldownExpiration;
    public long runtimeLimitedTimeExpiration;
    public int runtimeAutopopViewedCount;
    public long runtimeNextAllowedAutopop;
    public string diagnosticMessage;

    // Cards that need the store or a social network are hidden while offline.
    public static bool IsOfflineVisible(MotdCardType type)
    {
        switch (type)
        {
            case MotdCardType.StarterPack:
            case MotdCardType.StarterPackAndroid:
            case MotdCardType.StarterPackKindle:
            case MotdCardType.FreeGiftWithPurchase:
            case MotdCardType.FlashSale:
            case MotdCardType.LapserPack:
            case MotdCardType.PremiumFH:
            case MotdCardType.RepeatBuyer:
            case MotdCardType.RateThisGame:
            case MotdCardType.FacebookConnect:
            case MotdCardType.ZadeCrossPromo:
                return false;
        }
        return true;
    }

    public bool CheckExperiment()
    {
        if (string.IsNullOrEmpty(experimentName))
        {
            return true;
        }
        int variant = ExperimentManager.GetExperimentVariant(experimentName);
        if (variants == null || variants.Length == 0)
        {
            return variant > 0;
        }
        return System.Array.IndexOf(variants, variant) >= 0;
    }

    public bool CheckCustomRequirements()
    {
        return requirements == null || requirements.EvaluateOrDefault(true);
    }

    // Whether the card may show now; diagnosticMessage tells why not.
    public bool CheckRequirements()
    {
        long now = MotdManager.Now;
        int level = SVLevelManager.Instance == null ? 0 : SVLevelManager.Instance.Level;
        if (level < levelRequirement)
        {
            diagnosticMessage = "Level " + level + " below " + levelRequirement;
            return false;
        }
        if (!CheckExperiment())
        {
            diagnosticMessage = "Experiment " + experimentName + " variant not listed";
            return false;
        }
        if (!CheckCustomRequirements())
        {
            diagnosticMessage = "Requirements not met";
            return false;
        }
        if (runtimeCooldownExpiration > now)
        {
            diagnosticMessage = "Cooling down";
            return false;
        }
        if (limitedTimeSeconds > 0 && runtimeLimitedTimeExpiration != 0 && runtimeLimitedTimeExpiration <= now)
        {
            diagnosticMessage = "Limited time over";
            return false;
        }
        diagnosticMessage = "Active";
        return true;
    }

    public ProtoMotd()
    {
        variants = new int[0];
    }
}
