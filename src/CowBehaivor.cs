using UnityEngine;

public class CowBehaivor : MonoBehaviour
{
}
