/*
 * One member node of the write tree, holding a name, protobuf tag, declared type and captured
 * value, plus child classes when the value is written as nested groups. The instance predicates
 * classify mType and the static Check methods classify any Type by the same rules. WriteField and
 * the analysis code branch on both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class SerializerField
{
    /// <summary>
    /// Type names that isEnum and CheckEnumType treat as enums. A type matches only when its
    /// Type.ToString() text, which includes any namespace prefix, equals an entry exactly.
    /// </summary>
    public static string[] enumTypes = {
        "CustomLevelUpDialogType",
        "HeroType",
        "MotdCardType",
        "RuinType",
        "SocialDailyBonusRewardType",
        "ProtoSoundGroup",
        "FarmStorageType",
        "TargetedIAPType",
        "PlayerPurchaseCategory",
        "PlayerPurchaseTier",
        "QuestTaskType",
    };

    public string mName = string.Empty;
    public Type mType;
    public object mValue;

    public int mFieldTag = -1;
    public List<SerializerField> mSubFieldNoClassList = new List<SerializerField>();
    /// <summary>
    /// Holds one node per nested object or per non-simple collection element. When it is non-empty,
    /// the field itself writes no value and these nodes are written instead.
    /// </summary>
    public List<SerializerClass> mSubFieldClassList = new List<SerializerClass>();

    public SerializerField mParent;
    public SerializerField mValueRef;
    public int level;

    public SerializerField(string name, int tag, object value, Type type, SerializerField parent = null)
    {
        mName = name;
        mFieldTag = tag;
        mType = type;
        mValue = value;
        mParent = parent;
    }

    /// <summary>
    /// Sets this field's level and gives every child, field or class, one level more, so a field at
    /// 1 puts its child classes at 2 and their fields at 3.
    /// </summary>
    public void setLevel(int l)
    {
        this.level = l;
        foreach (SerializerField sf in this.mSubFieldNoClassList)
        {
            sf.setLevel(l + 1);
        }
        foreach (SerializerClass sc in this.mSubFieldClassList)
        {
            sc.setLevel(l + 1);
        }
    }

    public bool isEnum()
    {
        foreach (string s in enumTypes)
        {
            if (s == this.mType.ToString())
                return true;
        }
        return false;
    }
    public bool isSimpleType()
    {
        return CheckSimpleType(this.mType);
    }
    /// <summary>
    /// True for any CLR array, since the base type of every array type is System.Array.
    /// </summary>
    public bool IsArray()
    {
        return this.mType.BaseType == typeof(Array);
    }
    public bool IsList()
    {
        return this.mType.IsGenericType && this.mType.GetGenericTypeDefinition() == typeof(List<>);
    }
    public bool isDictionary()
    {
        return this.mType.IsGenericType && this.mType.GetGenericTypeDefinition() == typeof(Dictionary<,>);
    }
    public bool isKeyValuePair()
    {
        return this.mType.IsGenericType && (this.mType.GetGenericTypeDefinition() == typeof(KeyValuePair<,>));
    }
    /// <summary>
    /// Returns null for non-generic types; the list branch of the analysis indexes the result only
    /// after IsList has confirmed a List&lt;T&gt;.
    /// </summary>
    public Type[] getGenericArguments()
    {
        if (this.mType.IsGenericType)
        {
            return this.mType.GetGenericArguments();
        }
        return null;
    }
    public Type GetArrayElementType()
    {
        if (this.IsArray())
        {
            return this.mType.GetElementType();
        }
        return null;
    }
    /// <summary>
    /// Simple types are written directly as scalars. Any type not listed, including other
    /// primitives such as uint or char, is not simple.
    /// </summary>
    public static bool CheckSimpleType(Type t)
    {
        return
            t == typeof(string) ||
            t == typeof(int) ||
            t == typeof(long) ||
            t == typeof(float) ||
            t == typeof(double) ||
            t == typeof(bool) ||
            t == typeof(byte) ||
            t == typeof(short);
    }
    public static bool CheckEnumType(Type t)
    {
        foreach (string s in enumTypes)
        {
            if (s == t.ToString())
                return true;
        }
        return false;
    }
    public static bool CheckArray(Type t)
    {
        return t.BaseType == typeof(Array);
    }
    public static bool CheckKeyValuePair(Type t)
    {
        return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(KeyValuePair<,>);
    }
    public static bool CheckList(Type t)
    {
        return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
    }
    public static bool CheckDictionary(Type t)
    {
        return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>);
    }
    public static System.Type[] getGenericArguments(Type t)
    {
        if (t.IsGenericType)
        {
            return t.GetGenericArguments();
        }
        return null;
    }
    public static Type getArrayArguments(Type t)
    {
        if (CheckArray(t))
        {
            return t.GetElementType();
        }
        return null;
    }

}
