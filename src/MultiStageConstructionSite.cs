// A building site: runs its construction stages in order; when the last is done the building stands and the game is told.
using System.Collections.Generic;
using UnityEngine;

public class MultiStageConstructionSite : MonoBehaviour
{
    private static readonly List<MultiStageConstructionSite> _sites = new List<MultiStageConstructionSite>();

    // The finished building (its object stays hidden while the site is under construction).
    public GameObject Building;

    private ConstructionStage[] _stages = new ConstructionStage[0];
    private int _current;
    private bool _done;

    public static MultiStageConstructionSite GetInstanceById(string id)
    {
        foreach (MultiStageConstructionSite site in _sites)
        {
            if (site != null && (site.GetId() == id || CraftingManager.GetBaseId(site.GetId()) == id))
            {
                return site;
            }
        }
        return null;
    }

    public string GetId()
    {
        SVDataScript data = GetComponent<SVDataScript>();
        return data != null && !string.IsNullOrEmpty(data.ProtoInstanceName) ? data.ProtoInstanceName : gameObject.name;
    }

    private void Awake()
    {
        _sites.Add(this);
        _stages = GetComponents<ConstructionStage>();
        if (Building == null)
        {
            Building = gameObject;
        }
    }

    private void OnDestroy()
    {
        _sites.Remove(this);
    }

    private void Start()
    {
        if (_stages.Length > 0)
        {
            _stages[0].Begin();
        }
        else
        {
            Finish();
        }
    }

    public ConstructionStage CurrentStage
    {
        get { return _current < _stages.Length ? _stages[_current] : null; }
    }

    // A tap on the site works its current stage (a swipe stage counts it as a swipe).
    public void OnInteract()
    {
        SwipeConstructionStage swipe = CurrentStage as SwipeConstructionStage;
        if (swipe != null)
        {
            swipe.Swipe();
        }
    }

    private void Update()
    {
        ConstructionStage stage = CurrentStage;
        if (_done || stage == null || !stage.IsComplete)
        {
            return;
        }
        _current++;
        if (CurrentStage != null)
        {
            CurrentStage.Begin();
        }
        else
        {
            Finish();
        }
    }

    private void Finish()
    {
        if (_done)
        {
            return;
        }
        _done = true;
        MultiStageBuilding building = GetComponent<MultiStageBuilding>();
        if (building != null)
        {
            building.Complete = true;
        }
        if (Building != null)
        {
            Building.SetActive(true);
        }
        SVGameNotifications.RaiseBuildingConstructionComplete(GetId());
        SVGameManager.RequestSaveUserBlob();
    }
}
