/*
 * Reads and writes an action as nine comma-separated fields in angle brackets: the type, a
 * non-blocking flag, a condition expression and six parameters. Commas inside parameters are
 * carried as "*" and restored on reading. The expression is parsed on reading and written back in
 * the inner "(a|b)" form.
 */
using UnityEngine;
using System;
using proto_helpers;

public class SVProtoActionOverride : ProtoOverride
{
    public string actionType;
    public bool  nonBlocking;
    public ProtoExpression expression;
    public ProtoExpressionOverride expressionover;
    public string param1;
    public string param2;
    public string param3;
    public string param4;
    public string param5;
    public string param6;
    

    public override void Override()
    {

    }

    public override void Override(string str)
    {
        string[] splitArray = str.Split(new char[1] { ',' });
        // Any other field count leaves every member unchanged.
        if (splitArray.Length != 9) return;

        string tempType = splitArray[0];
        string tempNonBlocking = splitArray[1];
        string tempExpre = splitArray[2];
        string tempParam1 = splitArray[3].Replace("*", ",");
        string tempParam2 = splitArray[4].Replace("*", ",");
        string tempParam3 = splitArray[5].Replace("*", ",");
        string tempParam4 = splitArray[6].Replace("*", ",");
        string tempParam5 = splitArray[7].Replace("*", ",");
        string tempParam6 = splitArray[8].Replace("*", ",");

        // Drops the leading character, which is where ToString writes "<".
        actionType = tempType.Substring(1);
        nonBlocking = System.Convert.ToBoolean(tempNonBlocking);

        expression = new ProtoExpression();
        // Removes the outer characters and parses the rest with create. The parsed object is kept
        // in expressionover, and its tokens are shared with expression.
        expressionover = ProtoExpressionOverride.create(tempExpre.Substring(1, tempExpre.Length - 2));
        expression.rpnStream = expressionover.rpnStream;

        param1 = tempParam1;
        param2 = tempParam2;
        param3 = tempParam3;
        param4 = tempParam4;
        param5 = tempParam5;
        param6 = tempParam6;

    }

    public override string ToString()
    {
        // Rebuilt from expression, which must be non-null with at least one token. Each param must
        // also be non-null, because Replace is called on it.
        ProtoExpressionOverride expressionover = ProtoExpressionOverride.create(expression);
        string result = string.Format("<{0},{1},{2},{3},{4},{5},{6},{7},{8}>", 
            actionType, nonBlocking, expressionover.ToStringInner(),
            param1.Replace(",", "*"), param2.Replace(",", "*"), param3.Replace(",", "*"),
            param4.Replace(",", "*"), param5.Replace(",", "*"), param6.Replace(",", "*"));
        return result;
    }
}
