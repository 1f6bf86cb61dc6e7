using ProtoBuf;

// Debris tiles on the world map.
[ProtoContract]
[ProtoDerivedFromData(126, typeof(ProtoData))]
public class ProtoMapDebris : ProtoData
{
    [ProtoMember(2, IsRequired = false)] public int[] xcoords { get; set; }
    [ProtoMember(3, IsRequired = false)] public int[] ycoords { get; set; }

    public ProtoMapDebris()
    {
        xcoords = new int[0];
        ycoords = new int[0];
    }
}
