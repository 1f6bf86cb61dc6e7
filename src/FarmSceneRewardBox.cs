// A reward box shown in a farm scene; its tooltip can be turned off during the tutorial.
using UnityEngine;

public class FarmSceneRewardBox : MonoBehaviour
{
    public bool DisableTooltip;
}
