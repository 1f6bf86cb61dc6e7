using UnityEngine;

public class BoostIcon : MonoBehaviour
{
}
