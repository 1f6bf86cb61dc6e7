using System;
using System.Collections.Generic;

// One member of a game-data object as the override editor sees it: name, type and value; for arrays and
// objects the entries below it, for dictionaries and key/value pairs the key entry with its value in mValueRef.
public class ProtoMemberEntry
{
    public string mName;
    public int mTag;
    public Type mType;
    public object mValue;
    public ProtoMemberEntry mParent;
    public ProtoMemberEntry mValueRef;
    public List<ProtoMemberEntry> mSubEntryList;

    public ProtoMemberEntry(string name, int tag, Type type, object value, ProtoMemberEntry parent)
    {
        mName = name;
        mTag = tag;
        mType = type;
        mValue = value;
        mParent = parent;
    }

    public bool IsSimple
    {
        get { return IsSimpleType(mType); }
    }

    public bool IsArray
    {
        get { return mType != null && mType.IsArray; }
    }

    public Type GetElementType()
    {
        return IsArray ? mType.GetElementType() : null;
    }

    public static bool IsSimpleType(Type type)
    {
        return type != null && (type.IsPrimitive || type == typeof(string) || type == typeof(decimal));
    }
}
