using UnityEngine;

public class BearIntroVipPanel : MonoBehaviour
{
}
