// Null-safe checks on expressions.
public static class ProtoExpressionExtensions
{
    public static bool IsNullOrEmpty(this ProtoExpression expression)
    {
        return expression == null || expression.IsEmpty;
    }
}
