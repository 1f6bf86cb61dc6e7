using UnityEngine;

public class TuJianDialog : MonoBehaviour
{
}
