using UnityEngine;

public class TinyFarm : MonoBehaviour
{
}
