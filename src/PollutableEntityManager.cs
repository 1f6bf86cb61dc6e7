// Keeps the world entities that can be polluted (gloom), told as they load.
using System.Collections.Generic;
using UnityEngine;

public class PollutableEntityManager
{
    private static PollutableEntityManager _instance;

    private readonly List<GameObject> _entities = new List<GameObject>();

    public static PollutableEntityManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PollutableEntityManager();
            }
            return _instance;
        }
    }

    public List<GameObject> Entities
    {
        get
        {
            _entities.RemoveAll(go => go == null);
            return _entities;
        }
    }

    public void EntityDidLoadCallback(GameObject entity)
    {
        if (entity != null && !_entities.Contains(entity))
        {
            _entities.Add(entity);
            SVEntitiesManager.Instance.RegisterEntity(entity, null);
        }
    }
}
