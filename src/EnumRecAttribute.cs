using System;

// Ties an enum value to a record, e.g. the language key of its display text.
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class EnumRecAttribute : Attribute
{
    public EnumRecType type;
    public string key;

    public EnumRecAttribute(EnumRecType type, string key)
    {
        this.type = type;
        this.key = key;
    }
}
