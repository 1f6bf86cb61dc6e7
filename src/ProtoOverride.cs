/*
 * Base for override objects that turn prototype member entries into plain fields, mostly strings,
 * and later parse those strings back to write onto database records. InitWithEntryList matches
 * each entry to a public field by name. It flattens arrays, key-value pairs and dictionaries into
 * bracketed text such as "<a><b>" or "<key,value>", and passes unknown types to the
 * HandleCustomType hook. Subclasses implement Override() to look up their record and rebuild typed
 * values from that text with the Create...WithString, CreatePairArray, CreateDic and CreateEnum
 * helpers. Create and CreateList build and fill an override in one step.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ionic.Zlib;
using System.Text;
using UnityEngine;
public abstract class ProtoOverride
{
	/// <summary>
	/// Splits on '&gt;' and drops the last piece, which is whatever follows the final '&gt;'. For
	/// "&lt;1&gt; &lt;2&gt;" the pieces are "&lt;1", " &lt;2" and "", so after trimming it returns
	/// "&lt;1" and "&lt;2". A string with no '&gt;' gives null, not an empty array. Each piece
	/// keeps its leading '&lt;'.
	/// </summary>
	public static string[] getArrVar(string str){

        string[] str1 = str.Split('>');

        string[] targetArr = null;
        if (str1.Length > 1)
        {
            targetArr = new string[str1.Length - 1];
            for (int i = 0; i < targetArr.Length; i++)
            {


                string temp = str1[i].Trim();
                targetArr[i] = temp;


            }
        }

		return targetArr;

	}

    public static string[] CreateStringArrayWithString(string str)
    {
        string[] targetArr;
        targetArr = getArrVar(str);

        string[] returnVal = null;
        if (targetArr != null)
        {
            returnVal = new string[targetArr.Length];
            for (int i = 0; i < returnVal.Length; i++)
            {

                string temp = targetArr[i];
                // Drops the leading '<'. Each piece must hold at least one character, or
                // Substring(1) throws.
                string temp1 = temp.Substring(1);

                returnVal[i] = temp1;


            }
        }
        return returnVal;
    }
    public static int[] CreateIntArrayWithString(string str)
    {
        string[] targetArr;
        targetArr = getArrVar(str);

        int[] returnVal = null;
        if (targetArr != null)
        {
            returnVal = new int[targetArr.Length];
            for (int i = 0; i < returnVal.Length; i++)
            {

                string temp = targetArr[i];
                string temp1 = temp.Substring(1);

                // Parsed with the current culture, unlike the float and double versions.
                returnVal[i] = Convert.ToInt32(temp1);


            }
        }
        return returnVal;
    }

    public static float[] CreateFloatArrayWithString(string str)
    {
        string[] targetArr;
        targetArr = getArrVar(str);

        float[] returnVal = null;
        if (targetArr != null)
        {
            returnVal = new float[targetArr.Length];
            for (var i = 0; i < returnVal.Length; i++)
            {

                string temp = targetArr[i];
                string temp1 = temp.Substring(1);

                // The invariant culture keeps '.' as the decimal point, so "<1.5>" reads as 1.5
                // whatever the device locale.
                returnVal[i] = (float)Convert.ToDouble(temp1, System.Globalization.CultureInfo.InvariantCulture);


            }
        }
        return returnVal;
    }

    public static double[] CreateDoubleArrayWithString(string str)
    {
        string[] targetArr;
        targetArr = getArrVar(str);

        double[] returnVal = null;
        if (targetArr != null)
        {
            returnVal = new double[targetArr.Length];
            for (int i = 0; i < returnVal.Length; i++)
            {

                string temp = targetArr[i];
                string temp1 = temp.Substring(1);

                returnVal[i] = Convert.ToDouble(temp1, System.Globalization.CultureInfo.InvariantCulture);


            }
        }
        return returnVal;
    }


    /// <summary>
    /// Makes one T per piece and lets T's Override(string) parse it. The piece still starts with
    /// '&lt;', so that parser has to allow for it. With the base Override(string), which does
    /// nothing, the objects keep their default field values.
    /// </summary>
    public static T[] CreateClassArrayWithString<T>(string str) where T : ProtoOverride, new()
    {


        string[] targetArr;
        targetArr = getArrVar(str);

        T[] returnVal = null;
        if (targetArr != null)
        {
            returnVal = new T[targetArr.Length];
            for (int i = 0; i < returnVal.Length; i++)
            {
                string temp = targetArr[i];
                returnVal[i] = new T();
                returnVal[i].Override(temp);

            }
        }
        return returnVal;
    }

    /// <summary>
    /// Parses "&lt;wood,5&gt;&lt;stone,3&gt;" into ("wood",5) and ("stone",3). The id runs from
    /// after '&lt;' up to the first comma, and the rest is the integer. With no '&gt;' at all it
    /// returns an empty array rather than null. An empty piece leaves a default pair with a null
    /// key, and a piece without a comma makes Substring throw.
    /// </summary>
    protected KeyValuePair<string, int>[] CreatePairArray(string str)
    {
        string[] splitStr = str.Split('>');
        KeyValuePair<string, int>[] arr = new KeyValuePair<string, int>[0];

        if (splitStr.Length > 1)
        {
            arr = new KeyValuePair<string, int>[splitStr.Length - 1];
        }

        if (arr != null)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                string temp = splitStr[i].Trim();
                if (temp != string.Empty)
                {
                    int index = temp.IndexOf(',');
                    string id = temp.Substring(1, index - 1);
                    int value = Convert.ToInt32(temp.Substring(index + 1));

                    KeyValuePair<string, int> pair = new KeyValuePair<string, int>(id, value);
                    arr[i] = pair;
                }

            }
        }
        return arr;
    }

    //Support <id,Array>
    protected Dictionary<T1, T2> CreateDic<T1, T2>(string str)
    {
        // Text after the first comma is the value. For an array T2 the value must be bracketed, so
        // "<k,[1][2]>" with T2 int[] yields k mapped to {1, 2}. Otherwise GetValue converts the
        // value as one scalar. The key stays a string boxed as object, so T1 must be string or the
        // cast throws. A repeated key makes Add throw.
        string[] splitStr = str.Split('>');
        Dictionary<T1, T2> dic = new Dictionary<T1, T2>();
        if (dic != null)
        {
            for (int i = 0; i < splitStr.Length - 1; i++)
            {
                string temp = splitStr[i].Trim();
                if (temp != string.Empty)
                {
                    int index = temp.IndexOf(',');
                    string id = temp.Substring(1, index - 1);
                    string valueStr = temp.Substring(index + 1);
                    object key = id;

                    Type type = typeof(T2);
                    if (type.IsArray)
                    {
                        Type elementType = type.GetElementType();
                        string[] elementSplit = valueStr.Split(']');
                        // An array value containing no ']' adds nothing for that key.
                        if (elementSplit.Length > 1)
                        {
                            Array array = Array.CreateInstance(elementType, elementSplit.Length - 1);
                            for (int j = 0; j < array.Length; j++)
                            {
                                string s = elementSplit[j];
                                string values = s.Substring(1);
                                array.SetValue(GetValue(elementType.ToString(), values), j);

                            }
                            object value = array;
                            dic.Add((T1)key, (T2)value);
                        }

                    }
                    else
                    {
                        object value = GetValue(type.ToString(), valueStr);
                        dic.Add((T1)key, (T2)value);
                    }
                }
            }
        }
        return dic;
    }

    /// <summary>
    /// Uses the same "&lt;key,value&gt;" layout, but stores each value as zlib-compressed UTF-8
    /// bytes. Because the first comma ends the key, a key that should contain commas is written
    /// with '*' and restored here. The value itself may contain commas.
    /// </summary>
    protected Dictionary<string, byte[]> CreateDic_String_Bytes(string str)
    {
        string[] splitStr = str.Split('>');
        Dictionary<string, byte[]> dic = new Dictionary<string, byte[]>();
        if (dic != null)
        {
            for (int i = 0; i < splitStr.Length - 1; i++)
            {
                string temp = splitStr[i].Trim();
                if (temp != string.Empty)
                {
                    int index = temp.IndexOf(',');
                    string id = temp.Substring(1, index - 1);
                    //keys carry "," as "*"
                    id = id.Replace("*", ",");
                    string valueStr = temp.Substring(index + 1);
                    byte[] compressedValueByes = getZlibCompressBytes(valueStr);
                    dic.Add(id, compressedValueByes);
                }
            }
        }
        return dic;
    }

    /// <summary>
    /// Uses the Ionic.Zlib zlib format, which matches the UncompressBuffer call in
    /// InitWithEntryList.
    /// </summary>
    private byte[] getZlibCompressBytes(string value)
    {
        byte[] SourceUTF8Bytes = Encoding.UTF8.GetBytes(value);
        byte[] compressedValueByes = Ionic.Zlib.ZlibStream.CompressBuffer(SourceUTF8Bytes);
        return compressedValueByes;
    }

    /// <summary>
    /// Picks the conversion by comparing full type names such as "System.Int32". String, and any
    /// type not listed, gets the text back unchanged. Int and byte are parsed with the current
    /// culture, float and double with the invariant one.
    /// </summary>
    protected object GetValue(string typename, string str)
    {
        if (typename == typeof(int).ToString())
        {
            return Convert.ToInt32(str);
        }
        else if (typename == typeof(byte).ToString())
        {
            return Convert.ToByte(str);
        }
        else if (typename == typeof(float).ToString())
        {
            return Convert.ToSingle(str, System.Globalization.CultureInfo.InvariantCulture);
        }
        else if (typename == typeof(double).ToString())
        {
            return Convert.ToDouble(str, System.Globalization.CultureInfo.InvariantCulture);
        }
        else if (typename == typeof(string).ToString())
        {
            return str;
        }
        return str;
    }

    /// <summary>
    /// Matches the member name without regard to case. An empty or unknown name makes Enum.Parse
    /// throw.
    /// </summary>
    protected T CreateEnum<T>(string str)
    {
        return (T)System.Enum.Parse(typeof(T), str, true);
    }

    /// <summary>
    /// Each entry is matched to a public field of the concrete subclass by name, and entries with
    /// no such field are skipped. The flattened forms written here are the ones the parsing helpers
    /// read back, so any field that receives a flattened value must be declared as string.
    /// </summary>
    protected void InitWithEntryList(List<ProtoMemberEntry> entryList)
    {
        foreach (ProtoMemberEntry prototypeFirstEntry in entryList)
        {
            FieldInfo propertyInfo = this.GetType().GetField(prototypeFirstEntry.mName);
            if (propertyInfo != null)
            {
                if (prototypeFirstEntry.IsSimple)
                {
                    propertyInfo.SetValue(this, prototypeFirstEntry.mValue);
                }
                else if (prototypeFirstEntry.mType == typeof(KeyValuePair<string, int>[]) && prototypeFirstEntry.mSubEntryList != null)
                {
                    string pairStr = string.Empty;
                    foreach (ProtoMemberEntry entry in prototypeFirstEntry.mSubEntryList)
                    {
                        if (entry.mValueRef != null)
                        {
                            // Builds one "<key,value>" per pair, the format CreatePairArray reads.
                            // Sub-entries with no value reference are left out.
                            pairStr += string.Format("<{0},{1}>", entry.mValue.ToString(), entry.mValueRef.mValue.ToString());
                        }
                    }
                    propertyInfo.SetValue(this, pairStr);
                }
                else if (prototypeFirstEntry.IsArray && prototypeFirstEntry.GetElementType() != null && ProtoMemberEntry.IsSimpleType(prototypeFirstEntry.GetElementType()))
                {
                    //only string, int, float, double, byte[] Support
                    Type elementType = prototypeFirstEntry.GetElementType();
                    Array value = prototypeFirstEntry.mValue as Array;
                    // A null or empty array leaves the field at its initial value.
                    if (value != null && value.Length > 0 &&  elementType != null && ProtoMemberEntry.IsSimpleType(elementType))
                    {
                        if (elementType == typeof(byte))
                        {
                            //must be compressed bytes
                            byte[] compressedBytes = prototypeFirstEntry.mValue as byte[];
                            // Byte arrays are treated as zlib-compressed UTF-8 text, the reverse
                            // of CreateDic_String_Bytes, and stored as the decoded string.
                            byte[] unCompressedBytes = Ionic.Zlib.ZlibStream.UncompressBuffer(compressedBytes);
                            string originSource = System.Text.Encoding.UTF8.GetString(unCompressedBytes);
                            propertyInfo.SetValue(this, originSource);
                        }
                        else
                        {
                            string arrayStr = string.Empty;
                            if (prototypeFirstEntry.mSubEntryList != null)
                                foreach (ProtoMemberEntry entry in prototypeFirstEntry.mSubEntryList)
                                {
                                    // Elements 1 and 2 give "<1><2>", the form the
                                    // Create...ArrayWithString helpers read.
                                    arrayStr += string.Format("<{0}>", entry.mValue.ToString());
                                }
                            propertyInfo.SetValue(this, arrayStr);
                        }
                    }


                }
                else if (prototypeFirstEntry.mType.IsGenericType && prototypeFirstEntry.mType.GetGenericTypeDefinition() == typeof(Dictionary<,>) && prototypeFirstEntry.mSubEntryList != null)
                {
                    string dicStr = string.Empty;

                    foreach (ProtoMemberEntry entry in prototypeFirstEntry.mSubEntryList)
                    {
                        ProtoMemberEntry dicValue = entry.mValueRef;
                        if (dicValue != null)
                        {
                            string value = string.Empty;
                            if (dicValue.mSubEntryList != null)
                            {
                                foreach (ProtoMemberEntry subEntry in dicValue.mSubEntryList)
                                {
                                    // A value with its own sub-entries becomes "[a][b]", which
                                    // CreateDic splits on ']' for array-valued dictionaries.
                                    // Otherwise the scalar text is used.
                                    value += string.Format("[{0}]", subEntry.mValue.ToString());
                                }
                            }
                            else
                            {
                                value = dicValue.mValue.ToString();
                            }
                            dicStr += string.Format("<{0},{1}>", entry.mValue.ToString(), value);
                        }

                    }
                    propertyInfo.SetValue(this, dicStr);
                }
                else
                {
                    HandleCustomType(prototypeFirstEntry, propertyInfo);
                }
            }
        }
    }

    /// <summary>
    /// By default the raw value is assigned when present. Subclasses override this to flatten their
    /// own nested types instead.
    /// </summary>
    protected virtual void HandleCustomType(ProtoMemberEntry entry, FieldInfo fInfo)
    {
        if (entry.mValue != null)
        {
            fInfo.SetValue(this, entry.mValue);
        }
    }
    /// <summary>
    /// Builds a fresh T2 and fills its fields from the entry list.
    /// </summary>
    public static  T2 Create<T1, T2>( List<ProtoMemberEntry> entryList)
        where T2 : ProtoOverride, new()
    {
        T2 targetClass = new T2();
        targetClass.InitWithEntryList(entryList);
        return targetClass;
    }

    public static List<T2> CreateList<T1, T2>(Dictionary<String, T1> targetDic)
        where T2 : ProtoOverride, new()
    {
        List<T2> ret = new List<T2>();
        foreach (KeyValuePair<String, T1> kv in targetDic)
        {
            // CrackSerializer converts each prototype value into member entries, which are then
            // wrapped. Results follow the dictionary's enumeration order.
            List<ProtoMemberEntry> entryList = CrackSerializer.Instance.Proto2MemberEntryList(kv.Value, null);
            T2 newElement = Create<T1, T2>(entryList);
            ret.Add(newElement);
        }
        return ret;
    }

	/// <summary>
	/// Applies the held values to the matching database record. Each subclass decides whether a
	/// missing record is skipped or created.
	/// </summary>
	public abstract void Override();

    /// <summary>
    /// Parses one piece produced by CreateClassArrayWithString. The base version leaves the object
    /// unchanged.
    /// </summary>
    public virtual void Override(String str)
    {

}
}
