/*
 * Reads and writes a quest group as four comma-separated values, with ToString giving
 * "<id,icon,locKey,shortKey>". Override(string) splits on commas and ignores input with any other
 * field count. It drops the first character of the first field, where ToString places "<".
 */
using UnityEngine;
using System;
using proto_helpers;


public class ProtoQuestGroupOverride : ProtoOverride
{
    public string id;
    public string icon;
    public string locKey;
    public string shortKey;

    public override void Override()
    {
    }

    public override void Override(string str)
    {
        string[] splitArray = str.Split(new char[1] { ',' });
        if (splitArray.Length != 4) return;

        string tempId = splitArray[0];
        string tempIcon = splitArray[1];
        string tempLocKey = splitArray[2];
        string tempShortKey = splitArray[3];

        id = tempId.Substring(1);
        icon = tempIcon;
        locKey = tempLocKey;
        shortKey = tempShortKey;
    }

    public override string ToString()
    {
        string result;
        result = string.Format("<{0},{1},{2},{3}>", id, icon, locKey, shortKey);
        return result;
    }
}
