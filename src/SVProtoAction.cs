using ProtoBuf;

// One step of a quest or tutorial script: actionType names the SVProtoActionController class that runs it.
[ProtoContract]
public class SVProtoAction
{
    [ProtoMember(1, IsRequired = false)] public string actionType { get; set; }
    [ProtoMember(3, IsRequired = false)] public ProtoExpression expression { get; set; }
    [ProtoMember(2, IsRequired = false)] public bool nonBlocking { get; set; }
    [ProtoMember(4, IsRequired = false)] public string param1 { get; set; }
    [ProtoMember(5, IsRequired = false)] public string param2 { get; set; }
    [ProtoMember(6, IsRequired = false)] public string param3 { get; set; }
    [ProtoMember(7, IsRequired = false)] public string param4 { get; set; }
    [ProtoMember(8, IsRequired = false)] public string param5 { get; set; }
    [ProtoMember(9, IsRequired = false)] public string param6 { get; set; }

    public SVProtoAction()
    {
        param1 = param2 = param3 = param4 = param5 = param6 = string.Empty;
    }
}
