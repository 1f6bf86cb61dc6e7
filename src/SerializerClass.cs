/*
 * One object node of the write tree: its group field number, member fields, nesting level and,
 * during writing, its open group token and recorded field stack depth.
 */
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

public class SerializerClass
{
    public string mName = string.Empty;
    public int mClassTag = -1;

    public List<SerializerField> mfieldList;
    public int mInnerIndex;
    public SubItemToken mToken;
    public int level = 0;
    public SerializerClass()
    {

    }

    public void setLevel(int l)
    {
        level = l;
        foreach (SerializerField sf in this.mfieldList)
        {
            sf.setLevel(l + 1);
        }
    }
}
