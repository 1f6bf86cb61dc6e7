using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

// Applies the game-data overrides shipped in ProtoDB/ProtoOverride (JSON list of
// {"override": "ProtoLevelOverride", "id": "...", "fields": {...}}): each override object starts from the loaded entry
// (through CrackSerializer), takes the changed fields and writes itself back with Override().
public class ProtoEditorData
{
    private const string kAssetName = "ProtoDB/ProtoOverride";

    private static ProtoEditorData _instance;

    public static ProtoEditorData getInstance()
    {
        if (_instance == null)
        {
            _instance = new ProtoEditorData();
        }
        return _instance;
    }

    public void GameRunCallOverride()
    {
        TextAsset asset = SVAssetManager.Load<TextAsset>(kAssetName);
        if (asset == null || string.IsNullOrEmpty(asset.text.Trim()))
        {
            return;
        }
        foreach (JObject record in JArray.Parse(asset.text))
        {
            ApplyOverride((string)record["override"], (string)record["id"], record["fields"] as JObject);
        }
    }

    public ProtoOverride ApplyOverride(string overrideType, string id, JObject fields)
    {
        Type type = typeof(ProtoOverride).Assembly.GetType(overrideType);
        if (type == null || !typeof(ProtoOverride).IsAssignableFrom(type))
        {
            Debug.LogWarning("ProtoEditorData: unknown override " + overrideType);
            return null;
        }
        ProtoOverride result;
        ProtoData data = SVProtoDatabase.GetDataByTypeAndId<ProtoData>(id);
        if (data != null)
        {
            List<ProtoMemberEntry> entries = CrackSerializer.Instance.Proto2MemberEntryList(data, null);
            MethodInfo create = typeof(ProtoOverride).GetMethod("Create").MakeGenericMethod(data.GetType(), type);
            result = (ProtoOverride)create.Invoke(null, new object[] { entries });
        }
        else
        {
            result = (ProtoOverride)Activator.CreateInstance(type);
            FieldInfo idField = type.GetField("id");
            if (idField != null)
            {
                idField.SetValue(result, id);
            }
        }
        if (fields != null)
        {
            JsonConvert.PopulateObject(fields.ToString(), result);
        }
        result.Override();
        return result;
    }
}
