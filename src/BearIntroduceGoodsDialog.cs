using UnityEngine;

public class BearIntroduceGoodsDialog : MonoBehaviour
{
}
