using UnityEngine;

public class ScratchManager : MonoBehaviour
{
}
