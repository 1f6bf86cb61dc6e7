using UnityEngine;

public class StartLoader : MonoBehaviour
{
}
