using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using ProtoBuf;
using UnityEngine;
using proto_helpers;

// A game-data expression: an RPN token stream evaluated on demand (see proto_helpers.RpnEvaluator).
[ProtoContract]
public class ProtoExpression
{
    public delegate object Function(object[] args);

    private class Entry
    {
        public int argCount;
        public Function function;
    }

    private static readonly Dictionary<string, Entry> _functions = new Dictionary<string, Entry>();
    private static bool _tablesSetUp;

    [ProtoMember(1, IsRequired = false)] public string[] rpnStream { get; set; }

    public bool IsEmpty
    {
        get { return rpnStream == null || rpnStream.Length == 0; }
    }

    // argNames lists the arguments as "'a', 'b'" (null: none); RPN calls pop that many values.
    public static void RegisterFunction(string name, string argNames, Function function)
    {
        int count = 0;
        if (!string.IsNullOrEmpty(argNames))
        {
            foreach (string arg in argNames.Split(','))
            {
                if (arg.Trim().Length > 0)
                {
                    count++;
                }
            }
        }
        _functions[name] = new Entry { argCount = count, function = function };
    }

    public static void CheckArgCount(string name, object[] args, string[] argNames = null)
    {
        int expected = argNames == null ? 0 : argNames.Length;
        int given = args == null ? 0 : args.Length;
        if (given != expected)
        {
            throw new ArgumentException(string.Format("{0} expects {1} arguments ({2}), got {3}", name, expected,
                argNames == null ? "" : string.Join(", ", argNames), given));
        }
    }

    public object Evaluate()
    {
        SetUpTables();
        return RpnEvaluator.Evaluate(rpnStream, Lookup);
    }

    public object RPNEvaluate()
    {
        return Evaluate();
    }

    public T EvaluateOrDefault<T>(T defaultValue)
    {
        if (IsEmpty)
        {
            return defaultValue;
        }
        try
        {
            object value = Evaluate();
            if (value is T)
            {
                return (T)value;
            }
            if (typeof(T) == typeof(bool))
            {
                return (T)(object)RpnEvaluator.ToBool(value);
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
        catch (Exception e)
        {
            Debug.LogWarning("ProtoExpression [" + ToString() + "] failed: " + e.Message);
            return defaultValue;
        }
    }

    public override string ToString()
    {
        return rpnStream == null ? string.Empty : string.Join(" ", rpnStream);
    }

    private static bool Lookup(string name, out int argCount, out Function function)
    {
        Entry entry;
        if (_functions.TryGetValue(name, out entry))
        {
            argCount = entry.argCount;
            function = entry.function;
            return true;
        }
        argCount = 0;
        function = null;
        return false;
    }

    // Registers the built-in functions and runs every [ProtoExpressionMethodTableSetup] method once.
    private static void SetUpTables()
    {
        if (_tablesSetUp)
        {
            return;
        }
        _tablesSetUp = true;
        RegisterFunction("now", null, args => SVTime.CurrentUnix());
        RegisterFunction("level", null, args => SVLevelManager.Instance == null ? 0 : SVLevelManager.Instance.Level);
        RegisterFunction("gotoBuilding", "'buildingId'", GameActionUtils.gotoBuilding);
        RegisterFunction("gotoCrafting", "'itemId'", GameActionUtils.gotoCrafting);
        RegisterFunction("gotoInventory", null, GameActionUtils.gotoInventory);
        RegisterFunction("gotoLandExpansion", "'expansionId'", GameActionUtils.gotoLandExpansion);
        RegisterFunction("gotoMarket", "'category', 'itemId'", GameActionUtils.gotoMarket);
        foreach (Type type in typeof(ProtoExpression).Assembly.GetTypes())
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (method.GetParameters().Length == 0 && method.IsDefined(typeof(ProtoExpressionMethodTableSetupAttribute), false))
                {
                    try
                    {
                        method.Invoke(null, null);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("ProtoExpression setup " + type.Name + "." + method.Name + " failed: " + e.Message);
                    }
                }
            }
        }
    }
}
