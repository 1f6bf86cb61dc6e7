/*
 * Reads and writes loot entries as comma-separated fields inside angle brackets. The fixed entry
 * has seven fields, two of them expressions in the inner "(a|b)" form; ToStringInner writes that
 * form, and createInner reads it after the parentheses are stripped. Because that form escapes
 * commas as "@", the expressions never add fields. The random and hero entries reuse the first
 * four fields but replace the rest with a drop rate and their own values, and they parse numbers
 * with the invariant culture so a decimal point works under any locale.
 */
using UnityEngine;
using System;
using System.Globalization;
using proto_helpers;

public class ProtoFixedLootInfoOverride : ProtoOverride
{
    public string item = string.Empty;
    public int amount = 0;
    public int dooberAmount = 0;
    public int maxDoober = 0;
    public ProtoExpression amountExpression;
    public ProtoExpression filterExpression;
    public bool showInUI = false;

    /// <summary>
    /// Parsed forms of the two expressions, kept from the last Override(string) call. ToString does
    /// not read them.
    /// </summary>
    protected ProtoExpressionOverride amountExpressionOverride;
    protected ProtoExpressionOverride filterExpressionOverride;

    public override void Override()
    {
    }

    public override void Override(string str)
    {
        string[] splitArray = str.Split(new char[1] { ',' });
        // Anything other than exactly seven fields leaves the entry unchanged.
        if (splitArray.Length != 7) return;

        string tempItem = splitArray[0];
        string tempAmount = splitArray[1];
        string tempDoober = splitArray[2];
        string tempMaxDoober = splitArray[3];
        string tempAmountExp = splitArray[4];
        string tempFilterExp = splitArray[5];
        string tempShowInUI = splitArray[6];

        // Drops the first character, which is where ToString's output has its opening "<".
        item = tempItem.Substring(1);
        amount = System.Convert.ToInt32(tempAmount);
        dooberAmount = System.Convert.ToInt32(tempDoober);
        maxDoober = System.Convert.ToInt32(tempMaxDoober);

        amountExpression = new ProtoExpression();
        // Removes the surrounding parentheses, then splits the body on "|", so "(a|b)" becomes the
        // tokens "a" and "b".
        amountExpressionOverride = ProtoExpressionOverride.createInner(tempAmountExp.Substring(1,tempAmountExp.Length - 2 ));
        amountExpression.rpnStream = amountExpressionOverride.rpnStream;

        filterExpression = new ProtoExpression();
        filterExpressionOverride = ProtoExpressionOverride.createInner(tempFilterExp.Substring(1, tempFilterExp.Length - 2));
        filterExpression.rpnStream = filterExpressionOverride.rpnStream;

        showInUI = System.Convert.ToBoolean(tempShowInUI);
    }

    public override string ToString()
    {
        string result;
        // These locals shadow the protected fields. They are rebuilt from the ProtoExpression
        // fields, which must both be non-null with at least one token.
        ProtoExpressionOverride amountExpressionOverride = ProtoExpressionOverride.create(amountExpression);
        ProtoExpressionOverride filterExpressionOverride = ProtoExpressionOverride.create(filterExpression);
        result = string.Format("<{0},{1},{2},{3},{4},{5},{6}>", 
            item, amount, dooberAmount, maxDoober, amountExpressionOverride.ToStringInner(), filterExpressionOverride.ToStringInner(), showInUI);
        return result;
    }
}

public class ProtoRandomLootInfoOverride : ProtoFixedLootInfoOverride
{
    public float dropRate = 0.0f;
    public string xorGroup;

    public override void Override(string str)
    {
        string[] splitArray = str.Split(new char[1] { ',' });
        // Random entries have six fields and no expressions, and other counts are ignored. The
        // inherited amount and filter expressions keep whatever they held before.
        if (splitArray.Length != 6) return;

        string tempItem = splitArray[0];
        string tempAmount = splitArray[1];
        string tempDoober = splitArray[2];
        string tempMaxDoober = splitArray[3];
        string tempDropRate = splitArray[4];
        string tempXorGroup = splitArray[5];

        item = tempItem.Substring(1);
        amount = System.Convert.ToInt32(tempAmount);
        dooberAmount = System.Convert.ToInt32(tempDoober);
        maxDoober = System.Convert.ToInt32(tempMaxDoober);
        // With the invariant culture, "0.25" parses as one quarter even where the local decimal
        // separator is a comma.
        dropRate = (float)System.Convert.ToDouble(tempDropRate, CultureInfo.InvariantCulture);
        xorGroup = tempXorGroup;
    }

    public override string ToString()
    {
        string result;
        // Invariant formatting writes the drop rate with a point, so it cannot be confused with
        // the comma separators.
        result = string.Format(CultureInfo.InvariantCulture, "<{0},{1},{2},{3},{4},{5}>", item, amount, dooberAmount, maxDoober, dropRate, xorGroup);
        return result;
    }
}

public class ProtoHeroLootInfoOverride : ProtoFixedLootInfoOverride
{
    public string hero = string.Empty;
    public float dropRate = 0.0f;
    public bool addAmount = false;
    public bool firstTimeGuarantee = false;

    public override void Override(string str)
    {
        string[] splitArray = str.Split(new char[1] { ',' });
        // Hero entries have eight fields: the four shared ones, then hero, drop rate and two
        // flags.
        if (splitArray.Length != 8) return;

        string tempItem = splitArray[0];
        string tempAmount = splitArray[1];
        string tempDoober = splitArray[2];
        string tempMaxDoober = splitArray[3];
        string tempHero = splitArray[4];
        string tempDropRate = splitArray[5];
        string tempAddAmount = splitArray[6];
        string tempFirstTime = splitArray[7];

        item = tempItem.Substring(1);
        amount = System.Convert.ToInt32(tempAmount);
        dooberAmount = System.Convert.ToInt32(tempDoober);
        maxDoober = System.Convert.ToInt32(tempMaxDoober);
        hero = tempHero;
        dropRate = (float)System.Convert.ToDouble(tempDropRate, CultureInfo.InvariantCulture);
        // The two flags accept "True" or "False" in any case; any other text throws
        // FormatException.
        addAmount = System.Convert.ToBoolean(tempAddAmount);
        firstTimeGuarantee = System.Convert.ToBoolean(tempFirstTime);
    }

    public override string ToString()
    {
        string result;
        result = string.Format(CultureInfo.InvariantCulture, "<{0},{1},{2},{3},{4},{5},{6},{7}>", item, amount, dooberAmount, maxDoober, hero, dropRate, addAmount, firstTimeGuarantee);
        return result;
    }
}
