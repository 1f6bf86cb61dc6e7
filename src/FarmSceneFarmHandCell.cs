// A farm hand in the farm-scene list (an empty one invites friends); its model is what gets dragged to a slot.
using UnityEngine;

public class FarmSceneFarmHandCell : MonoBehaviour
{
    public UILabel NameLabel;
    public bool DisableTooltip;

    private FarmSceneFarmHandModel _model;
    private GameObject _scrollTarget;

    public string HeroId { get; private set; }

    public ProtoHero ProtoHero { get; private set; }

    public FarmSceneFarmHandModel Model
    {
        get
        {
            if (_model == null)
            {
                _model = GetComponentInChildren<FarmSceneFarmHandModel>();
                if (_model == null)
                {
                    _model = gameObject.AddComponent<FarmSceneFarmHandModel>();
                }
                _model.Cell = this;
            }
            return _model;
        }
    }

    public void Setup(string heroId, ProtoHero proto)
    {
        HeroId = heroId;
        ProtoHero = proto;
        Model.Cell = this;
        if (NameLabel != null)
        {
            NameLabel.text = proto == null ? string.Empty : proto.GetItemName();
        }
    }

    public GameObject ScrollTarget
    {
        get { return _scrollTarget; }
    }

    public void SetScrollTarget(GameObject target)
    {
        _scrollTarget = target;
    }
}
