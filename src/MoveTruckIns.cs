using UnityEngine;

public class MoveTruckIns : MonoBehaviour
{
}
