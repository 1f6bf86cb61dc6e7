// Stand-in for MiniJSON: parses JSON into Dictionary<string, object> / List<object> / long / double / string / bool / null and writes it back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
    public static class Json
    {
        // Returns null when the text is null or not valid JSON.
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            Parser p = new Parser(json);
            try
            {
                object value = p.Value();
                p.SkipSpace();
                return p.pos == json.Length ? value : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        sealed class Parser
        {
            readonly string s;
            internal int pos;

            internal Parser(string s)
            {
                this.s = s;
            }

            internal void SkipSpace()
            {
                while (pos < s.Length && char.IsWhiteSpace(s[pos]))
                {
                    pos++;
                }
            }

            char Next()
            {
                SkipSpace();
                if (pos >= s.Length)
                {
                    throw new FormatException("unexpected end of JSON");
                }
                return s[pos];
            }

            void Expect(char c)
            {
                if (Next() != c)
                {
                    throw new FormatException("expected " + c + " at " + pos);
                }
                pos++;
            }

            internal object Value()
            {
                char c = Next();
                switch (c)
                {
                    case '{':
                        Dictionary<string, object> dict = new Dictionary<string, object>();
                        pos++;
                        if (Next() == '}')
                        {
                            pos++;
                            return dict;
                        }
                        while (true)
                        {
                            if (Next() != '"')
                            {
                                throw new FormatException("expected a key at " + pos);
                            }
                            string key = String();
                            Expect(':');
                            dict[key] = Value();
                            if (Next() == ',')
                            {
                                pos++;
                                continue;
                            }
                            Expect('}');
                            return dict;
                        }
                    case '[':
                        List<object> list = new List<object>();
                        pos++;
                        if (Next() == ']')
                        {
                            pos++;
                            return list;
                        }
                        while (true)
                        {
                            list.Add(Value());
                            if (Next() == ',')
                            {
                                pos++;
                                continue;
                            }
                            Expect(']');
                            return list;
                        }
                    case '"':
                        return String();
                    default:
                        int start = pos;
                        while (pos < s.Length && "{}[],:\" \t\r\n".IndexOf(s[pos]) < 0)
                        {
                            pos++;
                        }
                        string word = s.Substring(start, pos - start);
                        if (word == "true" || word == "false")
                        {
                            return word == "true";
                        }
                        if (word == "null")
                        {
                            return null;
                        }
                        if (long.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l))
                        {
                            return l;
                        }
                        if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                        {
                            return d;
                        }
                        throw new FormatException("bad JSON token '" + word + "' at " + start);
                }
            }

            string String()
            {
                StringBuilder sb = new StringBuilder();
                pos++;
                while (true)
                {
                    if (pos >= s.Length)
                    {
                        throw new FormatException("unterminated string");
                    }
                    char c = s[pos++];
                    if (c == '"')
                    {
                        return sb.ToString();
                    }
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    if (pos >= s.Length)
                    {
                        throw new FormatException("unterminated string");
                    }
                    c = s[pos++];
                    switch (c)
                    {
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u':
                            if (pos + 4 > s.Length)
                            {
                                throw new FormatException("bad \\u escape");
                            }
                            sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                            pos += 4;
                            break;
                        default: sb.Append(c); break;
                    }
                }
            }
        }

        static void Write(StringBuilder sb, object v)
        {
            switch (v)
            {
                case null: sb.Append("null"); break;
                case string str: WriteString(sb, str); break;
                case bool b: sb.Append(b ? "true" : "false"); break;
                case char ch: WriteString(sb, ch.ToString()); break;
                case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); break;
                case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); break;
                case Enum e: sb.Append(Convert.ToInt64(e, CultureInfo.InvariantCulture)); break;
                case IConvertible num when v.GetType().IsPrimitive || v is decimal: sb.Append(num.ToString(CultureInfo.InvariantCulture)); break;
                case IDictionary dict:
                    sb.Append('{');
                    bool first = true;
                    foreach (DictionaryEntry kv in dict)
                    {
                        if (!first)
                        {
                            sb.Append(',');
                        }
                        first = false;
                        WriteString(sb, kv.Key.ToString());
                        sb.Append(':');
                        Write(sb, kv.Value);
                    }
                    sb.Append('}');
                    break;
                case IEnumerable list:
                    sb.Append('[');
                    bool firstItem = true;
                    foreach (object item in list)
                    {
                        if (!firstItem)
                        {
                            sb.Append(',');
                        }
                        firstItem = false;
                        Write(sb, item);
                    }
                    sb.Append(']');
                    break;
                default: WriteString(sb, v.ToString()); break;
            }
        }

        static void WriteString(StringBuilder sb, string str)
        {
            sb.Append('"');
            foreach (char c in str)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
