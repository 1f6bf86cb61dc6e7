using ProtoBuf;

// Obstructed tiles on the world map.
[ProtoContract]
[ProtoDerivedFromData(122, typeof(ProtoData))]
public class ProtoMapObstruction : ProtoData
{
    [ProtoMember(2, IsRequired = false)] public int[] xcoords { get; set; }
    [ProtoMember(3, IsRequired = false)] public int[] ycoords { get; set; }

    public ProtoMapObstruction()
    {
        xcoords = new int[0];
        ycoords = new int[0];
    }
}
