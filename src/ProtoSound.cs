using ProtoBuf;

// A sound: its files, group, volume and looping.
[ProtoContract]
[ProtoDerivedFromData(105, typeof(ProtoData))]
public class ProtoSound : ProtoData
{
    [ProtoMember(6, IsRequired = false)] public bool forceStinger { get; set; }
    [ProtoMember(5, IsRequired = false)] public ProtoSoundGroup group { get; set; }
    [ProtoMember(7, IsRequired = false)] public bool is3D { get; set; }
    [ProtoMember(3, IsRequired = false)] public bool loop { get; set; }
    [ProtoMember(2, IsRequired = false)] public string[] soundFiles { get; set; }
    [ProtoMember(4, IsRequired = false)] public float volume { get; set; }

    public ProtoSound()
    {
        soundFiles = new string[0];
    }
}
