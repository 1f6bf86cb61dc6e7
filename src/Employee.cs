using UnityEngine;

public class Employee : MonoBehaviour
{
}
