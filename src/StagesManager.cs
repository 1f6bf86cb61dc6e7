// Runs a staged object's stages (ObjectStage components) one after the other.
using UnityEngine;

public class StagesManager : MonoBehaviour
{
    private ObjectStage[] _stages = new ObjectStage[0];
    private int _index;

    private void Awake()
    {
        _stages = GetComponents<ObjectStage>();
    }

    public ObjectStage currentStage
    {
        get { return _index < _stages.Length ? _stages[_index] : null; }
    }

    public void NextStage()
    {
        if (_index < _stages.Length)
        {
            _index++;
        }
    }
}
