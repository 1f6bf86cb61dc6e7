// Registry of the world's entities (game objects placed from game data), found by proto id or item group.
using System.Collections.Generic;
using UnityEngine;

public class SVEntitiesManager
{
    // A list of entities that can also be taken as a set.
    public class EntityList : List<GameObject>
    {
        public static implicit operator HashSet<GameObject>(EntityList list)
        {
            return new HashSet<GameObject>(list);
        }
    }

    private static SVEntitiesManager _instance;

    private readonly Dictionary<GameObject, string> _protoIds = new Dictionary<GameObject, string>();

    public static SVEntitiesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SVEntitiesManager();
                SVEngineNotifications.EntityDidLoad += go => _instance.RegisterEntity(go, null);
            }
            return _instance;
        }
    }

    // Registers a world entity; without a proto id its name (less "(Clone)") is taken as one.
    public void RegisterEntity(GameObject go, string protoId)
    {
        if (go != null)
        {
            _protoIds[go] = string.IsNullOrEmpty(protoId) ? go.name.Replace("(Clone)", string.Empty).Trim() : protoId;
        }
    }

    public void UnregisterEntity(GameObject go)
    {
        _protoIds.Remove(go);
    }

    public static GameObject CreateGameObject(Vector3 position)
    {
        GameObject go = new GameObject("Entity");
        go.transform.position = position;
        return go;
    }

    public static EntityList GetWorldEntitiesByProtoId(string protoId)
    {
        EntityList result = new EntityList();
        foreach (KeyValuePair<GameObject, string> entity in Instance.Alive())
        {
            if (entity.Value == protoId)
            {
                result.Add(entity.Key);
            }
        }
        return result;
    }

    public static HashSet<GameObject> GetWorldEntitiesByGroupName(string groupName)
    {
        HashSet<GameObject> result = new HashSet<GameObject>();
        foreach (KeyValuePair<GameObject, string> entity in Instance.Alive())
        {
            IProtoMarketItem proto = SVProtoDatabase.GetDataByTypeAndId<IProtoMarketItem>(entity.Value);
            if (proto != null && proto.groupName == groupName)
            {
                result.Add(entity.Key);
            }
        }
        return result;
    }

    // Entities a daily task points at: 1 crops (mill stages), 2 animals (mills to collect), 3 workshops.
    public List<GameObject> getEntitiesForGuidWork(int taskType)
    {
        List<GameObject> result = new List<GameObject>();
        foreach (KeyValuePair<GameObject, string> entity in Alive())
        {
            GameObject go = entity.Key;
            if ((taskType == 1 && go.GetComponent<MillStage>() != null)
                || (taskType == 2 && go.GetComponent<MillCollect>() != null)
                || (taskType == 3 && go.GetComponent<WorkshopCollect>() != null))
            {
                result.Add(go);
            }
        }
        return result;
    }

    private List<KeyValuePair<GameObject, string>> Alive()
    {
        List<KeyValuePair<GameObject, string>> alive = new List<KeyValuePair<GameObject, string>>();
        foreach (KeyValuePair<GameObject, string> entity in new List<KeyValuePair<GameObject, string>>(_protoIds))
        {
            if (entity.Key == null)
            {
                _protoIds.Remove(entity.Key);
            }
            else
            {
                alive.Add(entity);
            }
        }
        return alive;
    }
}
