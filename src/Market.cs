using UnityEngine;

public class Market : MonoBehaviour
{
}
