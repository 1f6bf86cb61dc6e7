/*
 * Reads and writes a quest reward as "<item,amount,marketItem,groupId>". Override(string) ignores
 * text that does not split into exactly four comma-separated fields and drops the leading
 * character of the item field.
 */
using UnityEngine;
using System;
using proto_helpers;

public class ProtoQuestRewardOverride : ProtoOverride
{
    public string item;
    public int amount;
    public string marketItem;
    public string groupId;

    public override void Override()
    {
    }

    public override void Override(string str)
    {
        string[] splitArray = str.Split(new char[1] { ',' });
        if (splitArray.Length != 4) return;

        string tempItem = splitArray[0];
        string tempAmount = splitArray[1];
        string tempMarketItem = splitArray[2];
        string tempGroup = splitArray[3];

        item = tempItem.Substring(1);
        // Convert.ToInt32 throws FormatException when the amount field is not an integer. In that
        // case item keeps the value already assigned above.
        amount = System.Convert.ToInt32(tempAmount);
        marketItem = tempMarketItem;
        groupId = tempGroup;
    }

    public override string ToString()
    {
        string result;
        result = string.Format("<{0},{1},{2},{3}>", item, amount, marketItem, groupId);
        return result;
    }
}
