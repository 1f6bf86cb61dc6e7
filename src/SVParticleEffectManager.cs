// Plays particle effects: keeps the effect prefabs by name and places copies under a parent.
using System.Collections.Generic;
using UnityEngine;

public class SVParticleEffectManager : MonoBehaviour
{
    private static SVParticleEffectManager _instance;

    public static SVParticleEffectManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("SVParticleEffectManager").AddComponent<SVParticleEffectManager>();
            }
            return _instance;
        }
    }

    public List<GameObject> effectPrefabs = new List<GameObject>();

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    // The effect prefab of that name, or null when the game has none.
    public GameObject GetPrefab(string effectName)
    {
        return effectPrefabs.Find(p => p != null && p.name == effectName);
    }

    public GameObject Play(Transform parent, GameObject prefab, Vector3 localPosition)
    {
        if (prefab == null)
        {
            return null;
        }
        GameObject go = (GameObject)Instantiate(prefab);
        go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = prefab.transform.localScale;
        go.SetActive(true);
        foreach (ParticleSystem ps in go.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Play();
        }
        return go;
    }
}
