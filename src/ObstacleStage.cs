// An obstacle that a tool clears; tells the listeners when a tool has finished on one.
using System;
using UnityEngine;

public class ObstacleStage : MonoBehaviour
{
    public static event Action<IProtoToolInteractStage> ObstacleStageCompleteTap;

    public static void RaiseObstacleStageCompleteTap(IProtoToolInteractStage interactData)
    {
        if (ObstacleStageCompleteTap != null)
        {
            ObstacleStageCompleteTap(interactData);
        }
    }
}
