using System;

// Marks a static method that registers ProtoExpression functions; ProtoExpression runs each once before its first evaluation.
[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
public class ProtoExpressionMethodTableSetupAttribute : Attribute
{
}
