// A building that is put up in stages; Complete once its last stage is done.
using UnityEngine;

public class MultiStageBuilding : MonoBehaviour
{
    public bool Complete;
}
