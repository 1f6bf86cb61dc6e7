using System;
using System.Globalization;
using ProtoBuf;

// A named game setting: a text value, or an expression that is evaluated when read as a number.
[ProtoContract]
[ProtoDerivedFromData(113, typeof(ProtoData))]
public class ProtoSetting : ProtoData
{
    [ProtoMember(2, IsRequired = false)] public string stringValue { get; set; }
    [ProtoMember(3, IsRequired = false)] public ProtoExpression expressionValue { get; set; }

    public ProtoSetting()
    {
        expressionValue = new ProtoExpression();
    }

    private double ToNumber()
    {
        if (expressionValue != null && !expressionValue.IsEmpty)
        {
            return Convert.ToDouble(expressionValue.Evaluate(), CultureInfo.InvariantCulture);
        }
        return double.Parse(stringValue, CultureInfo.InvariantCulture);
    }

    public static implicit operator string(ProtoSetting setting)
    {
        return setting == null ? null : setting.stringValue;
    }

    public static implicit operator ProtoExpression(ProtoSetting setting)
    {
        return setting == null ? null : setting.expressionValue;
    }

    public static explicit operator int(ProtoSetting setting)
    {
        return (int)setting.ToNumber();
    }

    public static explicit operator float(ProtoSetting setting)
    {
        return (float)setting.ToNumber();
    }
}
