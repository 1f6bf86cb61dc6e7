using System;
using System.Globalization;
using ProtoBuf;

// A tuning value of the game: a number, or an expression evaluated when it is read.
[ProtoContract]
[ProtoDerivedFromData(227, typeof(ProtoData))]
public class ProtoTuning : ProtoData
{
    [ProtoMember(2, IsRequired = false)] public string stringValue { get; set; }
    [ProtoMember(3, IsRequired = false)] public ProtoExpression expressionValue { get; set; }

    public static explicit operator int(ProtoTuning tuning)
    {
        if (tuning.expressionValue != null && !tuning.expressionValue.IsEmpty)
        {
            return Convert.ToInt32(tuning.expressionValue.Evaluate(), CultureInfo.InvariantCulture);
        }
        return (int)double.Parse(tuning.stringValue, CultureInfo.InvariantCulture);
    }
}
