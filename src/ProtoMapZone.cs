using System.Collections.Generic;
using ProtoBuf;

// A zone of the world map: its tiles and scene.
[ProtoContract]
[ProtoDerivedFromData(119, typeof(ProtoData))]
public class ProtoMapZone : ProtoData
{
    [ProtoMember(2, IsRequired = false)] public Dictionary<string, byte[]> content { get; set; }
    [ProtoMember(3, IsRequired = false)] public bool isActive { get; set; }
    [ProtoMember(4, IsRequired = false)] public bool isEverything { get; set; }
    [ProtoMember(5, IsRequired = false)] public string sceneFileName { get; set; }
    [ProtoMember(6, IsRequired = false)] public string sceneRootNode { get; set; }
    [ProtoMember(7, IsRequired = false)] public int tilesX { get; set; }
    [ProtoMember(8, IsRequired = false)] public int tilesY { get; set; }
    [ProtoMember(9, IsRequired = false)] public int xTileOrigin { get; set; }
    [ProtoMember(10, IsRequired = false)] public int yTileOrigin { get; set; }

}
