using UnityEngine;
using ProtoBuf;

// A tab of an event dialog.
[ProtoContract]
public class ProtoEventGemTab
{
    [ProtoMember(2, IsRequired = false)] public string icon { get; set; }
    [ProtoMember(1, IsRequired = false)] public string name { get; set; }
    [ProtoMember(3, IsRequired = false)] public string prefab { get; set; }
    private GameObject _runtimePrefab;

    // The tab's prefab, loaded on first use.
    public GameObject RuntimePrefab
    {
        get
        {
            if (_runtimePrefab == null && !string.IsNullOrEmpty(prefab))
            {
                _runtimePrefab = Resources.Load<GameObject>(prefab);
            }
            return _runtimePrefab;
        }
    }

}
