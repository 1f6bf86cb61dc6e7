using UnityEngine;

public class CatchCow : MonoBehaviour
{
}
