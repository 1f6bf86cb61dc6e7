using System;

// Marks a Proto* class as a subtype of a data base class, with the tag that names it in the data stream.
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public class ProtoDerivedFromData : Attribute
{
    public int tag;
    public Type baseType;

    public ProtoDerivedFromData(int tag, Type baseType)
    {
        this.tag = tag;
        this.baseType = baseType;
    }
}
