using System;
using System.Collections.Generic;
using System.Globalization;

namespace proto_helpers
{
    // Evaluates a ProtoExpression token stream in reverse Polish notation:
    // literals (5, 2.5, 'text', true), operators (+ - * / % < <= > >= == != && || !) and registered functions.
    public static class RpnEvaluator
    {
        public delegate bool FunctionLookup(string name, out int argCount, out ProtoExpression.Function function);

        public static object Evaluate(string[] tokens, FunctionLookup lookup)
        {
            var stack = new Stack<object>();
            foreach (string raw in tokens)
            {
                string token = raw.Trim();
                if (token.Length == 0)
                {
                    continue;
                }
                if (token.Length >= 2 && token[0] == '\'' && token[token.Length - 1] == '\'')
                {
                    stack.Push(token.Substring(1, token.Length - 2));
                    continue;
                }
                double number;
                if (char.IsDigit(token[0]) || ((token[0] == '-' || token[0] == '.') && token.Length > 1))
                {
                    long integer;
                    if (long.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out integer))
                    {
                        stack.Push(integer);
                        continue;
                    }
                    if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        stack.Push(number);
                        continue;
                    }
                }
                switch (token)
                {
                    case "true": stack.Push(true); continue;
                    case "false": stack.Push(false); continue;
                    case "!":
                    case "not": stack.Push(!ToBool(Pop(stack, token))); continue;
                }
                if (IsBinary(token))
                {
                    object right = Pop(stack, token);
                    object left = Pop(stack, token);
                    stack.Push(Binary(token, left, right));
                    continue;
                }
                int argCount;
                ProtoExpression.Function function;
                if (!lookup(token, out argCount, out function))
                {
                    throw new InvalidOperationException("ProtoExpression: unknown token '" + token + "'");
                }
                var args = new object[argCount];
                for (int i = argCount - 1; i >= 0; i--)
                {
                    args[i] = Pop(stack, token);
                }
                stack.Push(function(args));
            }
            if (stack.Count != 1)
            {
                throw new InvalidOperationException("ProtoExpression: " + stack.Count + " values left on the stack");
            }
            return stack.Pop();
        }

        public static bool ToBool(object value)
        {
            if (value is bool)
            {
                return (bool)value;
            }
            if (value is string)
            {
                return ((string)value).Length > 0 && (string)value != "false" && (string)value != "0";
            }
            return value != null && Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
        }

        private static object Pop(Stack<object> stack, string token)
        {
            if (stack.Count == 0)
            {
                throw new InvalidOperationException("ProtoExpression: missing operand for '" + token + "'");
            }
            return stack.Pop();
        }

        private static bool IsBinary(string token)
        {
            switch (token)
            {
                case "+": case "-": case "*": case "/": case "%":
                case "<": case "<=": case ">": case ">=": case "==": case "!=":
                case "&&": case "||": case "and": case "or":
                    return true;
            }
            return false;
        }

        private static bool IsNumber(object value)
        {
            return value is long || value is int || value is double || value is float || value is short || value is byte || value is bool;
        }

        private static object Binary(string op, object left, object right)
        {
            switch (op)
            {
                case "&&": case "and": return ToBool(left) && ToBool(right);
                case "||": case "or": return ToBool(left) || ToBool(right);
                case "==": return IsNumber(left) && IsNumber(right) ? Num(left) == Num(right) : Equals(Str(left), Str(right));
                case "!=": return IsNumber(left) && IsNumber(right) ? Num(left) != Num(right) : !Equals(Str(left), Str(right));
            }
            if (op == "+" && !(IsNumber(left) && IsNumber(right)))
            {
                return Str(left) + Str(right);
            }
            double a = Num(left);
            double b = Num(right);
            bool integral = (left is long || left is int) && (right is long || right is int);
            switch (op)
            {
                case "<": return a < b;
                case "<=": return a <= b;
                case ">": return a > b;
                case ">=": return a >= b;
                case "+": return integral ? (object)((long)a + (long)b) : a + b;
                case "-": return integral ? (object)((long)a - (long)b) : a - b;
                case "*": return integral ? (object)((long)a * (long)b) : a * b;
                case "/": return integral && b != 0 && (long)a % (long)b == 0 ? (object)((long)a / (long)b) : a / b;
                default: return integral ? (object)((long)a % (long)b) : a % b;
            }
        }

        private static double Num(object value)
        {
            if (value is bool)
            {
                return (bool)value ? 1 : 0;
            }
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        private static string Str(object value)
        {
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
