using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// Reads the game-data file (JSON: "datas" maps each id to an entry whose "type" names its Proto* class).
public partial class SVProtoSerializer2
{
    private static Dictionary<string, Type> _dataTypes;

    public object Deserialize(Stream stream, object value, Type type)
    {
        JsonSerializer serializer = CreateSerializer();
        using (var reader = new JsonTextReader(new StreamReader(stream, Encoding.UTF8)))
        {
            if (value != null)
            {
                serializer.Populate(reader, value);
            }
            else
            {
                value = serializer.Deserialize(reader, type);
            }
        }
        if (value == null)
        {
            value = Activator.CreateInstance(type);
        }
        var database = value as ProtoDatabase;
        if (database != null && database.datas != null)
        {
            foreach (KeyValuePair<string, ProtoData> pair in database.datas)
            {
                if (pair.Value != null && string.IsNullOrEmpty(pair.Value.id))
                {
                    pair.Value.id = pair.Key;
                }
            }
        }
        return value;
    }

    public static JsonSerializer CreateSerializer()
    {
        var serializer = new JsonSerializer();
        serializer.Converters.Add(new ProtoDataConverter());
        serializer.Converters.Add(new ProtoExpressionConverter());
        return serializer;
    }

    // The Proto* class for a type name of the data file: every class marked ProtoDerivedFromData.
    public static Type GetDataType(string name)
    {
        if (_dataTypes == null)
        {
            var types = new Dictionary<string, Type>();
            foreach (Type t in typeof(ProtoData).Assembly.GetTypes())
            {
                if (typeof(ProtoData).IsAssignableFrom(t) && t.GetCustomAttribute<ProtoDerivedFromData>(false) != null)
                {
                    types[t.Name] = t;
                }
            }
            _dataTypes = types;
        }
        Type type;
        _dataTypes.TryGetValue(name, out type);
        return type;
    }

    private class ProtoDataConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ProtoData);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            JObject obj = JObject.Load(reader);
            string typeName = (string)obj["type"];
            Type type = typeName == null ? null : GetDataType(typeName);
            if (type == null)
            {
                throw new JsonSerializationException("Unknown proto data type '" + typeName + "' at " + obj.Path);
            }
            object data = Activator.CreateInstance(type);
            obj.Remove("type");
            serializer.Populate(obj.CreateReader(), data);
            return data;
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException("the data file is only read");
        }
    }

    // An expression is written as its RPN token list: ["level", "5", ">="].
    private class ProtoExpressionConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ProtoExpression);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            var expression = new ProtoExpression();
            JToken token = JToken.Load(reader);
            expression.rpnStream = token.Type == JTokenType.Array ? token.ToObject<string[]>() : new string[] { token.ToString() };
            return expression;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, ((ProtoExpression)value).rpnStream);
        }
    }
}
