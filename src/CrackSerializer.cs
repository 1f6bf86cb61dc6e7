using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using ProtoBuf;

// Takes a game-data object apart into ProtoMemberEntry trees (its [ProtoMember] fields and properties), for the overrides.
public class CrackSerializer
{
    public static readonly CrackSerializer Instance = new CrackSerializer();

    public List<ProtoMemberEntry> Proto2MemberEntryList(object obj, ProtoMemberEntry parent)
    {
        var list = new List<ProtoMemberEntry>();
        if (obj == null)
        {
            return list;
        }
        foreach (PropertyInfo p in obj.GetType().GetProperties())
        {
            var attr = p.GetCustomAttribute<ProtoMemberAttribute>(true);
            if (attr != null && p.GetIndexParameters().Length == 0)
            {
                list.Add(CreateEntry(p.Name, attr.Tag, p.PropertyType, p.GetValue(obj, null), parent));
            }
        }
        foreach (FieldInfo f in obj.GetType().GetFields())
        {
            var attr = f.GetCustomAttribute<ProtoMemberAttribute>(true);
            if (attr != null)
            {
                list.Add(CreateEntry(f.Name, attr.Tag, f.FieldType, f.GetValue(obj), parent));
            }
        }
        return list;
    }

    private ProtoMemberEntry CreateEntry(string name, int tag, Type type, object value, ProtoMemberEntry parent)
    {
        var entry = new ProtoMemberEntry(name, tag, type, value, parent);
        if (value == null || ProtoMemberEntry.IsSimpleType(type) || type.IsEnum || type == typeof(byte[]))
        {
            return entry;
        }
        entry.mSubEntryList = new List<ProtoMemberEntry>();
        if (value is IDictionary)
        {
            Type[] args = type.GetGenericArguments();
            foreach (DictionaryEntry pair in (IDictionary)value)
            {
                var key = new ProtoMemberEntry(name, tag, args[0], pair.Key, entry);
                key.mValueRef = CreateEntry(name, tag, args[1], pair.Value, key);
                entry.mSubEntryList.Add(key);
            }
        }
        else if (type.IsArray || value is IList)
        {
            Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            foreach (object element in (IEnumerable)value)
            {
                entry.mSubEntryList.Add(CreateEntry(name, tag, elementType, element, entry));
            }
        }
        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
        {
            Type[] args = type.GetGenericArguments();
            entry.mValue = type.GetProperty("Key").GetValue(value, null);
            entry.mValueRef = new ProtoMemberEntry(name, tag, args[1], type.GetProperty("Value").GetValue(value, null), entry);
        }
        else
        {
            entry.mSubEntryList = Proto2MemberEntryList(value, entry);
        }
        return entry;
    }
}
