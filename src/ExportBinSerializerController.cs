/*
 * Serializes a dictionary of ProtoData objects to protobuf through protobuf-net's ProtoWriter.
 * Each entry becomes a group whose field 1 is the key string and whose field 2 is a group holding
 * the object. Each object is first reflected into a tree: SerializerClass nodes stand for objects
 * and SerializerField nodes for members marked with ProtoMemberAttribute, with nested objects and
 * non-simple collection elements becoming child classes. WriteSerializerField then walks that tree
 * without recursion, using two work stacks and the levels from setLevel to open a group per class
 * and write leaf members through WriteField.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using System.Reflection;
public class ExportBinSerializerController
{

    public ExportBinSerializerController()
    {
    }


    /// <summary>
    /// Takes the value as a Dictionary&lt;string, ProtoData&gt; and hands it to the per-entry
    /// writer; nothing else is written around the entries.
    /// </summary>
    public static void WriterProtoDatabase(int key, object value, ProtoWriter writer)
    {
        Dictionary<string, ProtoData> dic = value as Dictionary<string, ProtoData>;
        WriteDictionary_String_ProtoData_(dic, writer);
    }

    /// <summary>
    /// Writes every entry as a repeated group with field number 1, in the dictionary's enumeration
    /// order. StartSubItem with a null instance opens the group and EndSubItem closes it with the
    /// matching end marker, so each Start must be paired with an End on the same writer.
    /// </summary>
    static void WriteDictionary_String_ProtoData_(Dictionary<string, ProtoData> dic, ProtoWriter writer)
    {
        foreach (KeyValuePair<string, ProtoData> pair in dic)
        {
            string name = pair.Key;
            ProtoData protoData = pair.Value;
            ProtoWriter.WriteFieldHeader(1, WireType.StartGroup, writer);
            SubItemToken token = ProtoWriter.StartSubItem(null, writer);
            WriteKeyValuePair_String_ProtoData_(name, protoData, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
    }
    /// <summary>
    /// Inside an entry group, field 1 is the key as a length-delimited string and field 2 is a
    /// nested group containing the encoded ProtoData.
    /// </summary>
    static void WriteKeyValuePair_String_ProtoData_(string key, ProtoData value, ProtoWriter writer)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
        ProtoWriter.WriteString(key, writer);
        ProtoWriter.WriteFieldHeader(2, WireType.StartGroup, writer);
        SubItemToken token = ProtoWriter.StartSubItem(null, writer);
        WriteProtoData(value, writer);
        ProtoWriter.EndSubItem(token, writer);
    }
    /// <summary>
    /// 编码ProtoData数据
    /// </summary>
    /// <param name="protoObj"></param>
    /// <param name="writer"></param>
    static void WriteProtoData(ProtoData protoObj, ProtoWriter writer)
    {
        // Builds the reflection tree first. When the object's type has no ProtoDerivedFromData
        // attribute nothing is written, which leaves the enclosing field 2 group empty.
        SerializerClass sc = AnalysisSerializer(protoObj, null);
        if (sc == null)
            return;
        WriteSerializerField(sc, writer);
    }
    /// <summary>
    /// Only types carrying ProtoDerivedFromData, looked up with inheritance, are accepted. The
    /// first such attribute's tag becomes the field number of the group the object is wrapped in.
    /// </summary>
    static SerializerClass AnalysisSerializer(ProtoData protoObj, SerializerField parent)
    {
        SerializerClass sc = new SerializerClass();
        sc.mName = protoObj.GetType().ToString();
        object[] attrList = protoObj.GetType().GetCustomAttributes(typeof(ProtoDerivedFromData), true);
        if (attrList.Length == 0)
        {
            LogUtil.instance.log("Unsupported class: {0}", protoObj.GetType().ToString());
            return null;
        }
        ProtoDerivedFromData attr = attrList[0] as ProtoDerivedFromData;
        sc.mClassTag = attr.tag;

        sc.mfieldList = AnalysisObejctField(protoObj, parent);
        return sc;
    }

    /// <summary>
    /// Collects public properties and then public fields that carry ProtoMemberAttribute, each as a
    /// SerializerField holding the member's tag, declared type and current value; members without
    /// the attribute are skipped. A second pass expands members whose values need their own groups
    /// into child SerializerClass nodes, recursing into them, so the returned list is a subtree
    /// ready for setLevel and the writer.
    /// </summary>
    static List<SerializerField> AnalysisObejctField(object protoObj, SerializerField parent)
    {
        List<SerializerField> fieldList = new List<SerializerField>();
        PropertyInfo[] propertys = protoObj.GetType().GetProperties();
        foreach (PropertyInfo p in propertys)
        {
            object[] attrList = p.GetCustomAttributes(typeof(ProtoMemberAttribute), true);
            if (attrList.Length <= 0)
            {
                continue;
            }
            // Only the first ProtoMemberAttribute is used; its Tag becomes the field number when
            // the member is written.
            ProtoMemberAttribute protoAttr = (ProtoMemberAttribute)attrList[0] as ProtoMemberAttribute;
            SerializerField sf = new SerializerField(p.Name, protoAttr.Tag, p.GetValue(protoObj, null), p.PropertyType, null);
            fieldList.Add(sf);
        }
        FieldInfo[] fields = protoObj.GetType().GetFields();
        foreach (FieldInfo f in fields)
        {
            object[] attrList = f.GetCustomAttributes(typeof(ProtoMemberAttribute), true);
            if (attrList.Length <= 0)
            {
                continue;
            }
            ProtoMemberAttribute protoAttr = (ProtoMemberAttribute)attrList[0] as ProtoMemberAttribute;
            SerializerField sf = new SerializerField(f.Name, protoAttr.Tag, f.GetValue(protoObj), f.FieldType, null);
            fieldList.Add(sf);
        }
        // Null values are not expanded here, and WriteSerializerField writes nothing for them, so
        // a null member produces no output.
        foreach (SerializerField sf in fieldList)
        {
            if (sf.mValue == null)
            {
                continue;
            }
            Type sft = sf.mType;
            // For arrays, each element whose type is neither simple nor a KeyValuePair gets its
            // own SerializerClass tagged with the array's field tag, so elements are later written
            // as repeated groups under that field number. Arrays of simple or KeyValuePair
            // elements stay a leaf for WriteField.
            if (sf.IsArray())
            {
                Array v = sf.mValue as Array;
                Type eType = sf.GetArrayElementType();
                for (int i = 0; i < v.Length; ++i)
                {
                    object vValue = v.GetValue(i);
                    if (SerializerField.CheckSimpleType(eType))
                    {
                        continue;
                    }
                    else if (SerializerField.CheckKeyValuePair(eType))
                    {
                    }
                    else
                    {

                        SerializerClass vsc = new SerializerClass();
                        // The name appends the element position, e.g. the element at index 2 of an
                        // X[] is named "X2"; it appears in the log lines.
                        vsc.mName = eType.ToString() + i;
                        vsc.mClassTag = sf.mFieldTag;
                        List<SerializerField> vf = AnalysisObejctField(vValue, sf);
                        vsc.mfieldList = vf;
                        sf.mSubFieldClassList.Add(vsc);
                    }
                }
            }
            else if (sf.IsList())
            {
                // Lists follow the array rules, using the List<T> type argument as the element
                // type; index counts every element, simple ones included, so names follow element
                // positions.
                IList iv = sf.mValue as IList;
                IEnumerator enumerator = iv.GetEnumerator();
                Type[] igenerics = sf.getGenericArguments();
                int index = 0;
                while (enumerator.MoveNext())
                {
                    object ivValue = enumerator.Current;
                    Type eType = igenerics[0];
                    if (SerializerField.CheckSimpleType(eType))
                    {
                        ++index;
                        continue;
                    }
                    else if (SerializerField.CheckKeyValuePair(eType))
                    {
                    }
                    else
                    {
                        SerializerClass vsc = new SerializerClass();
                        vsc.mName = eType.ToString() + index;
                        vsc.mClassTag = sf.mFieldTag;
                        List<SerializerField> vf = AnalysisObejctField(ivValue, sf);
                        vsc.mfieldList = vf;
                        sf.mSubFieldClassList.Add(vsc);
                    }
                    ++index;
                }
            }
            else if (sf.isDictionary())
            {

            }
            else if (sf.isKeyValuePair())
            {

            }
            else if (sf.isEnum())
            {

            }
            else if (sf.isSimpleType()) { }
            else
            {
                SerializerClass vsc = new SerializerClass();
                vsc.mName = sft.ToString();
                vsc.mClassTag = sf.mFieldTag;
                List<SerializerField> sfChild = AnalysisObejctField(sf.mValue, sf);
                vsc.mfieldList = sfChild;
                sf.mSubFieldClassList.Add(vsc);
            }
        }
        return fieldList;
    }

    /// <summary>
    /// Walks the tree in member order without recursion. setLevel(0) numbers the root 0, its fields
    /// 1, a field's child classes 2, their fields 3, and so on. nextWorkStack holds pending fields
    /// and nextWorkClassStack pending child classes; whichever top has the higher level is handled
    /// next, which keeps the walk depth-first. workZoneStack holds the classes whose groups are
    /// open.
    /// </summary>
    static void WriteSerializerField(SerializerClass serialzerClass, ProtoWriter writer)
    {
        LogUtil.instance.log("Start processing class: {0}", serialzerClass.mName);
        serialzerClass.setLevel(0);
        Stack<SerializerField> nextWorkStack = new Stack<SerializerField>();
        Stack<SerializerClass> nextWorkClassStack = new Stack<SerializerClass>();
        List<SerializerField> rootFieldList = serialzerClass.mfieldList;
        // The root object is wrapped in a group numbered by its class tag; it is closed through
        // the token after the loop, not through workZoneStack.
        ProtoWriter.WriteFieldHeader(serialzerClass.mClassTag, WireType.StartGroup, writer);
        SubItemToken token = ProtoWriter.StartSubItem(null, writer);
        Stack<SerializerClass> workZoneStack = new Stack<SerializerClass>();
        // Fields are pushed in reverse so the first collected member is popped first.
        for (int i = rootFieldList.Count - 1; i >= 0; --i)
        {
            SerializerField sf = rootFieldList[i];
            nextWorkStack.Push(sf);
        }

        while (nextWorkStack.Count > 0 || nextWorkClassStack.Count > 0)
        {
            // -1 marks an empty stack. Since the loop runs only while one stack has work, an empty
            // class stack leads to the field branch and an empty field stack to the class branch.
            int topClassLevel = -1;
            int topFieldLevel = -1;
            if (nextWorkClassStack.Count > 0)
            {
                SerializerClass topSC = nextWorkClassStack.Peek();
                topClassLevel = topSC.level;
            }
            if (nextWorkStack.Count > 0)
            {
                SerializerField topSF = nextWorkStack.Peek();
                topFieldLevel = topSF.level;
            }
            // Ties go to the class. Example: after popping a level-1 field with two child classes,
            // both classes sit at level 2 above the remaining level-1 fields, so they are written
            // before the next sibling field; a child's own level-3 fields in turn outrank the
            // other pending child.
            if (topClassLevel >= topFieldLevel)
            {
                SerializerClass topSC = nextWorkClassStack.Pop();
                ProtoWriter.WriteFieldHeader(topSC.mClassTag, WireType.StartGroup, writer);
                topSC.mToken = ProtoWriter.StartSubItem(null, writer);
                // mInnerIndex records the field stack depth before this class's fields are pushed.
                // Once the stack shrinks back to that depth, every field of the class has been
                // popped, which is the signal used below to end its group.
                topSC.mInnerIndex = nextWorkStack.Count;
                workZoneStack.Push(topSC);

                for (int i = topSC.mfieldList.Count - 1; i >= 0; --i)
                {
                    SerializerField sf = topSC.mfieldList[i];
                    nextWorkStack.Push(sf);
                }
                LogUtil.instance.log(getPrefix(workZoneStack.Count) + "start class write: {0}", topSC.mName);
            }
            else
            {
                SerializerField topSF = nextWorkStack.Pop();
                // A field with child classes writes no value itself; its children are queued in
                // reverse so they come out in order, each as a group tagged with this field's tag.
                if (topSF.mSubFieldClassList.Count > 0)
                {
                    for (int i = topSF.mSubFieldClassList.Count - 1; i >= 0; --i)
                    {
                        SerializerClass sc = topSF.mSubFieldClassList[i];
                        nextWorkClassStack.Push(sc);
                    }
                }
                else if (topSF.mSubFieldNoClassList.Count > 0)
                {
                    for (int i = topSF.mSubFieldNoClassList.Count - 1; i >= 0; --i)
                    {
                        SerializerField sf = topSF.mSubFieldNoClassList[i];
                        nextWorkStack.Push(sf);
                    }
                }
                else
                {
                    // Leaf values are written only when non-null, but the close check below still
                    // runs for null leaves so the enclosing group can be ended.
                    if(topSF.mValue != null)
                    {
                        LogUtil.instance.log(getPrefix(workZoneStack.Count) + "start field write: {0}", topSF.mName);
                        WriteField(topSF.mFieldTag, topSF.mValue, topSF.mType, writer);
                    }

                    // Groups are closed only after a leaf. While the field stack depth equals the
                    // innermost open class's recorded depth, that group is ended and the check
                    // repeats outward. Example: class A records depth 3; its fields raise the
                    // stack to 5, a leaf pops it to 4, and a field with child B pops it to 3, so B
                    // records 3 too. When B's last leaf brings the stack back to 3, B and then A
                    // are closed.
                    if (workZoneStack.Count > 0)
                    {
                        SerializerClass topSC = workZoneStack.Peek();
                        while (nextWorkStack.Count == topSC.mInnerIndex)
                        {
                            LogUtil.instance.log(getPrefix(workZoneStack.Count) + "end class write: {0}", topSC.mName);
                            ProtoWriter.EndSubItem(topSC.mToken, writer);
                            workZoneStack.Pop();
                            if (workZoneStack.Count > 0){
                                topSC = workZoneStack.Peek();
                            }
                            else
                                break;
                        }
                    }
                }
            }
        }//while
        // Ends the root group opened before the loop, then flushes the log.
        ProtoWriter.EndSubItem(token, writer);
        LogUtil.instance.log("End processing class: {0}", serialzerClass.mName);
        LogUtil.instance.FlushAll();
    }

    /// <summary>
    /// Returns one dash more than count, e.g. count 2 gives "---", indenting log lines by the
    /// number of open groups.
    /// </summary>
    static string getPrefix(int count)
    {
        string result = "-";
        for (int i = 0; i < count; ++i)
            result += "-";
        return result;
    }
    /// <summary>
    /// Writes one leaf value with its field header, choosing the wire type from the declared CLR
    /// type. int, short, bool, byte and listed enum names are written as varints, float as Fixed32,
    /// double and long as Fixed64, and string as length-delimited. KeyValuePair, Dictionary, List
    /// and array values are written only for the type arguments checked below; other combinations
    /// write nothing, except a KeyValuePair, which still writes an empty group.
    /// </summary>
    static void WriteField(int fieldtag, object value, Type type, ProtoWriter writer)
    {
        if (type == typeof(int))
        {
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.Variant, writer);
            ProtoWriter.WriteInt32((int)value, writer);
        }
        else if (type == typeof(short))
        {
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.Variant, writer);
            ProtoWriter.WriteInt16((short)value, writer);
        }
        else if (type == typeof(float))
        {
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.Fixed32, writer);
            ProtoWriter.WriteSingle((float)value, writer);
        }
        else if (type == typeof(double))
        {
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.Fixed64, writer);
            ProtoWriter.WriteDouble((double)value, writer);
        }
        else if (type == typeof(long))
        {
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.Fixed64, writer);
            ProtoWriter.WriteInt64((long)value, writer);
        }
        else if (type == typeof(bool))
        {
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.Variant, writer);
            ProtoWriter.WriteBoolean((bool)value, writer);
        }
        else if (type == typeof(byte))
        {
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.Variant, writer);
            ProtoWriter.WriteByte((byte)value, writer);
        }
        else if (type == typeof(string))
        {
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.String, writer);
            ProtoWriter.WriteString((string)value, writer);
        }
        else if (SerializerField.CheckEnumType(type))
        {
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.Variant, writer);
            // Unboxing a boxed enum to int succeeds only when the enum's underlying type is int;
            // otherwise the cast throws InvalidCastException.
            ProtoWriter.WriteInt32((int)value, writer);
        }
        else if (SerializerField.CheckKeyValuePair(type))
        {
            Type[] gArr = SerializerField.getGenericArguments(type);
            // A KeyValuePair is one group with the key as field 1 and the value as field 2.
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.StartGroup, writer);
            SubItemToken token = ProtoWriter.StartSubItem(null, writer);
            if (gArr[0] == typeof(string) && gArr[1] == typeof(string))
            {
                KeyValuePair<string, string> kvs = (KeyValuePair<string, string>)value;
                WriteKeyValuePair_String_String_(kvs, writer);
            }
            else if (gArr[0] == typeof(string) && gArr[1] == typeof(int))
            {
                KeyValuePair<string, int> kvs = (KeyValuePair<string, int>)value;
                WriteKeyValuePair_String_Int32_(kvs, writer);
            }
            ProtoWriter.EndSubItem(token, writer);
        }
        else if (SerializerField.CheckDictionary(type))
        {
            // Each dictionary entry becomes a repeated group under this field's tag, holding the
            // key and value as fields 1 and 2.
            Type[] gArr = SerializerField.getGenericArguments(type);
            if (gArr[0] == typeof(string) && gArr[1] == typeof(byte[]))
            {
                Dictionary<string, byte[]> dic = (Dictionary<string, byte[]>)value;
                WriteDictionary_String_Byte___(fieldtag, dic, writer);
            }
            else if (gArr[0] == typeof(string) && gArr[1] == typeof(string))
            {
                Dictionary<string, string> dic = (Dictionary<string, string>)value;
                WriteDictionary_String_String___(fieldtag, dic, writer);
            }
            else if (gArr[0] == typeof(string) && gArr[1] == typeof(int))
            {
                Dictionary<string, int> dic = (Dictionary<string, int>)value;
                WriteDictionary_String_Int32___(fieldtag, dic, writer);
            }
        }
        else if (SerializerField.CheckList(type))
        {
            // Lists and arrays of int or string are written unpacked: one header per element, all
            // with the same tag, and nothing at all for an empty collection.
            Type[] gArr = SerializerField.getGenericArguments(type);
            if (gArr[0] == typeof(int))
            {
                WriteList_Int32_(fieldtag, (List<int>)value, writer);
            }
            else if (gArr[0] == typeof(string))
            {
                List<string> valueList = (List<string>)value;
                WriteList_String_(fieldtag, valueList, writer);
            }
        }
        else if (SerializerField.CheckArray(type))
        {
            Type eType = SerializerField.getArrayArguments(type);
            if (eType == typeof(int))
            {
                WriteArray_Int32(fieldtag, (int[])value, writer);
            }
            else if (eType == typeof(string))
            {
                WriteArray_String(fieldtag, (string[])value, writer);
            }
            else if (SerializerField.CheckKeyValuePair(eType))
            {
                // Any KeyValuePair element type reaches this branch, and the cast requires the
                // array to be KeyValuePair<string, int>[].
                WriteArray_KeyValuePair_String_Int32_(fieldtag, (KeyValuePair<string, int>[])value, writer);
            }
        }
    }

    /// <summary>
    /// Simple numeric types, bool and listed enum names give Variant, string gives String, and
    /// every other type StartGroup.
    /// </summary>
    static WireType getWireType(Type type)
    {
        if (type == typeof(int) || type == typeof(short) || type == typeof(float)
                || type == typeof(double) || type == typeof(long) || type == typeof(byte)
                || type == typeof(bool) || SerializerField.CheckEnumType(type))
        {
            return WireType.Variant;
        }
        else if (type == typeof(string))
        {
            return WireType.String;
        }
        return WireType.StartGroup;
    }

    /// <summary>
    /// One group per entry under fieldtag, in enumeration order; an empty dictionary writes
    /// nothing. The byte array goes into field 2 as length-delimited bytes.
    /// </summary>
    static void WriteDictionary_String_Byte___(int fieldtag, Dictionary<string, byte[]> dictionary, ProtoWriter writer)
    {
        foreach (KeyValuePair<string, byte[]> pair in dictionary)
        {
            string key = pair.Key;
            byte[] value = pair.Value;
            KeyValuePair<string, byte[]> keypair = new KeyValuePair<string, byte[]>(key, value);
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.StartGroup, writer);
            SubItemToken token = ProtoWriter.StartSubItem(null, writer);
            WriteKeyValuePair_String_Byte___(keypair, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
    }
    static void WriteDictionary_String_String___(int fieldtag, Dictionary<string, string> dictionary, ProtoWriter writer)
    {
        foreach (KeyValuePair<string, string> pair in dictionary)
        {
            string key = pair.Key;
            string value = pair.Value;
            KeyValuePair<string, string> keypair = new KeyValuePair<string, string>(key, value);
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.StartGroup, writer);
            SubItemToken token = ProtoWriter.StartSubItem(null, writer);
            WriteKeyValuePair_String_String_(keypair, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
    }
    static void WriteDictionary_String_Int32___(int fieldtag, Dictionary<string, int> dictionary, ProtoWriter writer)
    {
        foreach (KeyValuePair<string, int> pair in dictionary)
        {
            string key = pair.Key;
            int value = pair.Value;
            KeyValuePair<string, int> keypair = new KeyValuePair<string, int>(key, value);
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.StartGroup, writer);
            SubItemToken token = ProtoWriter.StartSubItem(null, writer);
            WriteKeyValuePair_String_Int32_(keypair, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
    }

    /// <summary>
    /// Key is field 1 as a string and value is field 2 as a varint. Dictionary entries, standalone
    /// pairs and pair arrays share this layout.
    /// </summary>
    static void WriteKeyValuePair_String_Int32_(KeyValuePair<string, int> keypair, ProtoWriter writer)
    {
        string key = keypair.Key;
        int value = keypair.Value;
        ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
        ProtoWriter.WriteString(key, writer);
        ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
        ProtoWriter.WriteInt32(value, writer);
    }
    static void WriteKeyValuePair_String_String_(KeyValuePair<string, string> keypair, ProtoWriter writer)
    {
        string key = keypair.Key;
        string value = keypair.Value;
        ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
        ProtoWriter.WriteString(key, writer);
        ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
        ProtoWriter.WriteString(value, writer);
    }
    static void WriteKeyValuePair_String_Byte___(KeyValuePair<string, byte[]> keypair, ProtoWriter writer)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
        ProtoWriter.WriteString(keypair.Key, writer);
        ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
        ProtoWriter.WriteBytes(keypair.Value, writer);
    }
    static void WriteList_String_(int fieldtag, List<string> list, ProtoWriter writer)
    {
        foreach (string data in list)
        {
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.String, writer);
            ProtoWriter.WriteString(data, writer);
        }
    }
    static void WriteList_Int32_(int fieldtag, List<int> list, ProtoWriter writer)
    {
        foreach (int data in list)
        {
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.Variant, writer);
            ProtoWriter.WriteInt32(data, writer);
        }
    }

    static void WriteArray_String(int fieldtag, string[] dataArr, ProtoWriter writer)
    {
        for (int i = 0; i < dataArr.Length; ++i)
        {
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.String, writer);
            ProtoWriter.WriteString(dataArr[i], writer);
        }
    }
    static void WriteArray_Int32(int fieldtag, int[] dataArr, ProtoWriter writer)
    {
        for (int i = 0; i < dataArr.Length; ++i)
        {
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.Variant, writer);
            ProtoWriter.WriteInt32(dataArr[i], writer);
        }
    }

    /// <summary>
    /// Every element becomes its own group under fieldtag, laid out as in
    /// WriteKeyValuePair_String_Int32_.
    /// </summary>
    static void WriteArray_KeyValuePair_String_Int32_(int fieldtag, KeyValuePair<string, int>[] keypairs, ProtoWriter writer)
    {
        for (int i = 0; i < keypairs.Length; ++i)
        {
            ProtoWriter.WriteFieldHeader(fieldtag, WireType.StartGroup, writer);
            SubItemToken token = ProtoWriter.StartSubItem(null, writer);
            WriteKeyValuePair_String_Int32_(keypairs[i], writer);
            ProtoWriter.EndSubItem(token, writer);
        }
    }
}
