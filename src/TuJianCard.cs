using UnityEngine;

public class TuJianCard : MonoBehaviour
{
}
