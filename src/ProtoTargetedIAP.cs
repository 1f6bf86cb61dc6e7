using ProtoBuf;

// In-app purchase packages targeted at a player category and tier.
[ProtoContract]
[ProtoDerivedFromData(224, typeof(ProtoData))]
public class ProtoTargetedIAP : ProtoData
{
    [ProtoMember(5, IsRequired = false)] public PlayerPurchaseCategory category { get; set; }
    [ProtoMember(2, IsRequired = false)] public ProtoTargetedIAPInfo[] IAPPackages { get; set; }
    [ProtoMember(3, IsRequired = false)] public TargetedIAPType IAPType { get; set; }
    [ProtoMember(6, IsRequired = false)] public PlayerPurchaseTier tier { get; set; }

    public ProtoTargetedIAP()
    {
        IAPPackages = new ProtoTargetedIAPInfo[0];
    }
}
