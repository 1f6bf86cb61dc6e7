using System;
using System.Collections.Generic;
using System.Globalization;

namespace LTUnityPlugin
{
    // A small JSON reader: Parse gives a tree of nodes whose values are read with AsInt/AsDouble/AsString;
    // a missing key reads as an empty node (0, 0.0, "").
    public class SimpleMyJson
    {
        public static JsonNode Parse(string json)
        {
            return JsonNode.Wrap(MiniJSON.Json.Deserialize(json));
        }

        public class JsonNode
        {
            protected readonly object value;

            protected JsonNode(object value)
            {
                this.value = value;
            }

            public static JsonNode Wrap(object value)
            {
                Dictionary<string, object> dict = value as Dictionary<string, object>;
                return dict != null ? new JsonNodeObject(dict) : new JsonNode(value);
            }

            public int AsInt()
            {
                try
                {
                    return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    return 0;
                }
            }

            public double AsDouble()
            {
                try
                {
                    return value == null ? 0.0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    return 0.0;
                }
            }

            public string AsString()
            {
                return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public class JsonNodeObject : JsonNode
        {
            private readonly Dictionary<string, object> fields;

            public JsonNodeObject(Dictionary<string, object> fields) : base(fields)
            {
                this.fields = fields;
            }

            public int Count
            {
                get { return fields.Count; }
            }

            public bool ContainsKey(string key)
            {
                return fields.ContainsKey(key);
            }

            public JsonNode this[string key]
            {
                get
                {
                    object v;
                    return Wrap(fields.TryGetValue(key, out v) ? v : null);
                }
            }
        }
    }
}
