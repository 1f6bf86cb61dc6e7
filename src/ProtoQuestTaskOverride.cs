/*
 * Reads and writes a quest task as fourteen comma-separated fields in angle brackets. The fields
 * that may themselves contain commas (id, param, param2) carry them as "*", which Override(string)
 * turns back into commas and ToString escapes again. The shortcut expression travels as nested
 * expression text, and type, amount, history and the cash fields are converted from text.
 */
using UnityEngine;

using System;
using proto_helpers;

public class ProtoQuestTaskOverride : ProtoOverride
{
    public string id;
    public string quest;
    public QuestTaskType type;
    public string subtype;
    public string param;
    public string param2;
    public int amount;
    public bool history;
    public string icon;
    public string shortcutName;
    public ProtoExpression shortcut;
    public int hardCash;
    public int sale;
    public int softCash;


    public override void Override()
    {
        
    }

    public override void Override(string str)
    {
        string[] splitArray = str.Split(new char[1] { ',' });
        // Any other field count leaves every member unchanged. A comma escaped as "*" does not
        // count as a separator.
        if (splitArray.Length != 14) return;

        string tempId = splitArray[0].Replace("*", ",");
        string tempQuest = splitArray[1];
        string tempType=splitArray[2];
        string tempSubType = splitArray[3];
        string tempParam = splitArray[4].Replace("*", ",");
        string tempParam2 = splitArray[5].Replace("*", ",");
        string tempAmount = splitArray[6];
        string tempHistory = splitArray[7];
        string tempIcon = splitArray[8];
        string tempShortcutName = splitArray[9];
        string tempShortcut = splitArray[10];
        string tempHardCash = splitArray[11];
        string tempSale = splitArray[12];
        string tempSoftCash = splitArray[13];

        id = tempId.Substring(1);
        quest = tempQuest;
        type = CreateEnum<QuestTaskType>(tempType);
        subtype = tempSubType;
        param = tempParam;
        param2 = tempParam2;
        amount = System.Convert.ToInt32(tempAmount);
        // Convert.ToBoolean accepts "True" or "False" in any case, which matches what bool
        // formatting writes in ToString.
        history = System.Convert.ToBoolean(tempHistory);
        icon = tempIcon;
        shortcutName = tempShortcutName;
        shortcut = new ProtoExpression();
        // The first and last characters of the shortcut field are removed, and the rest is parsed
        // by ProtoExpressionOverride.create.
        ProtoExpressionOverride tempExpressOverride = ProtoExpressionOverride.create(tempShortcut.Substring(1, tempShortcut.Length - 2));
        shortcut.rpnStream = tempExpressOverride.rpnStream;
        hardCash = System.Convert.ToInt32(tempHardCash);
        sale = System.Convert.ToInt32(tempSale);
        softCash = System.Convert.ToInt32(tempSoftCash);
        
    }

    public override string ToString()
    {
        string result;


        // Reads the tokens from the shortcut field, so shortcut must be non-null and hold at least
        // one token. It is written with ToStringInner, as in "(a|b)".
        ProtoExpressionOverride expressionOverride = ProtoExpressionOverride.create(shortcut);
        result = string.Format("<{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13}>", 
            id.Replace(",", "*"), quest, type.ToString(),subtype,param.Replace(",","*"),param2.Replace(",","*"),amount,history,icon,
            shortcutName, expressionOverride.ToStringInner(), hardCash,sale,softCash);

        return result;
    }

}
