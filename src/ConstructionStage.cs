// One stage of building something on the farm; the site moves on when the stage is complete.
using UnityEngine;

public class ConstructionStage : MonoBehaviour
{
    public bool Started { get; private set; }

    public virtual bool IsComplete
    {
        get { return false; }
    }

    public virtual void Begin()
    {
        Started = true;
    }
}
